/*
 * Drives the game from standard input: Main takes an optional --seed value, builds and starts the
 * scene, and hands each line to PlayerInput.Run. A rejected line prints its error, and each
 * accepted frames command is followed by one Status line covering time, squad, energy, score,
 * nodes, pad, boss, game state and the sounds logged since the last Status. PlayerInput keeps the
 * mouse on a world point between commands and projects it through the camera before each engine
 * step.
 */
using System;
using System.Globalization;
using System.Linq;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part for the game's scripts. It builds the scene, then reads one
    /// command a line: "move X Y", "press B", "release B", "frames N".
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Invariant culture makes every number printed by Status use a dot as the decimal
            // separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int seed = 0;
            int seedIndex = Array.IndexOf(args, "--seed");
            // A --seed without a following value leaves the seed at 0.
            if (seedIndex >= 0 && seedIndex + 1 < args.Length)
            {
                seed = int.Parse(args[seedIndex + 1]);
            }

            var scene = GameScene.Build(seed);
            scene.Start();
            var player = new PlayerInput(scene.GameManager);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string error = player.Run(line);
                if (error != null)
                {
                    Console.WriteLine("error: " + error);
                }
                else if (line.Trim().StartsWith("frames"))
                {
                    Console.WriteLine(Status(scene.GameManager));
                }
            }
        }

        public static string Status(GameManager gameManager)
        {
            var player = gameManager.Player;
            var launchPad = gameManager.LaunchPad;
            // The boss is the first living giant found, if any; the Unity Object truth test turns
            // a missing one into no boss text.
            var boss = UnityEngine.Object.FindObjectsOfType<Unit>().FirstOrDefault(unit => unit.Type == UnitType.Giant && unit.IsAlive);
            string status = $"t={Time.time:0.00} units={player.PlayerNode.UnitList.Count} energy={player.PlayerNode.ReviveEnergy}" +
                $" score={gameManager.Score} center=({player.UnitsBounds.center.x:0.0},{player.UnitsBounds.center.y:0.0})" +
                $" nodes={UnityEngine.Object.FindObjectsOfType<Node>().Length}" +
                $" pad=({launchPad.transform.position.x:0.0},{launchPad.transform.position.y:0.0}) progress={launchPad.Progress:0.00}" +
                (boss ? $" boss=\"{gameManager.UiManager.TextBossName.text}\" hp={boss.Health}/{boss.MaxHealth}" : "") +
                $" gameover={gameManager.IsGameover} win={gameManager.IsWin} sounds=[{string.Join(",", AudioSource.Log)}]";
            // Clearing after each Status means the sounds list shows only what played since the
            // previous status line.
            AudioSource.Log.Clear();

            var ui = gameManager.UiManager;
            if (ui.UiEndGameStatistic.activeSelf)
            {
                status += $"\nend: {ui.TextEndTitle.text} time={ui.TextEndTime.text} counts={string.Join(" ", ui.TextUnitCounts.Select(text => text.text))}";
            }
            return status;
        }
    }

    /// <summary>
    /// Turns typed commands into the engine's mouse input and frames.
    /// </summary>
    public class PlayerInput
    {
        private readonly GameManager GameManager;
        /// <summary>
        /// A world point, (0, 0) until the first move; Frames turns it into a screen position each
        /// frame.
        /// </summary>
        private Vector2 MouseWorldPosition;

        public PlayerInput(GameManager gameManager)
        {
            GameManager = gameManager;
        }

        /// <summary>
        /// Runs one command; returns an error message, or null.
        /// </summary>
        public string Run(string line)
        {
            // Empty entries are removed, so extra or trailing spaces do not change the word count.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            // Each command needs its exact word count, e.g. move 1 or press 2 falls through to the
            // unknown-command error.
            if (command == "move" && words.Length == 3 &&
                float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) &&
                float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                MouseWorldPosition = new Vector2(x, y);
            }
            else if ((command == "press" || command == "release") && words.Length == 2 &&
                int.TryParse(words[1], out int button) && (button == 0 || button == 1))
            {
                Input.SetMouseButton(button, command == "press");
            }
            else if (command == "frames" && words.Length == 2 && int.TryParse(words[1], out int count) && count >= 0)
            {
                Frames(count);
            }
            else
            {
                return $"unknown command \"{line.Trim()}\"";
            }
            return null;
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The mouse stays over the same world point while the camera moves.
                Input.SetMousePosition(GameManager.MainCamera.WorldToScreenPoint(MouseWorldPosition));
                Engine.Step();
            }
        }
    }
}
