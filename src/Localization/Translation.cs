/*
 * Looks up UI strings by identifier in a fixed table and picks the entry for the language in the
 * current settings. RefreshTextInScene re-runs every active TextLoader so that a language change
 * takes effect. DetectSystemLanguage maps the operating system language to a supported one and
 * falls back to English.
 */
using IxriRen.RightClick.Core;
using System.Collections.Generic;
using UnityEngine;

namespace IxriRen.RightClick.Localization
{
    public static class Translation
    {
        /// <summary>
        /// Each array holds four entries in the order English, Spanish, Traditional Chinese,
        /// Simplified Chinese, and is indexed by the integer value of the language setting. The
        /// Languages values must follow the same order, and a new language needs a new entry in
        /// every row.
        /// </summary>
        static Dictionary<string, string[]> TextDict = new Dictionary<string, string[]>
        {
            { "StartButton", new string[] { "Start", "Iniciar", "開始遊戲", "开始游戏" } },
            { "SettingsButton", new string[] { "Settings", "Configuración", "選項", "设置" } },
            { "ExitButton", new string[] { "Exit", "Salir", "離開", "离开" } },

            { "MainmenuButton", new string[] { "Main Menu", "Menú Principal", "主選單", "主菜单" } },
            { "ResumeButton", new string[] { "Resume", "Continuar", "繼續遊戲", "继续游戏" } },
            { "RestartButton", new string[] { "Restart", "Reiniciar", "重新開始", "重新开始" } },
            { "OkButton", new string[] { "Ok", "Ok", "確定", "确定" } },
            { "ResetSettingsButton", new string[] { "Reset", "Reiniciar", "重置", "重置" } },

            { "SettingsTitle", new string[] { "Settings", "Configuración", "選項", "设置" } },
            { "MasterVolume", new string[] { "Master", "Ajustar Volumen", "主音量", "主音量" } },
            { "BgmVolume", new string[] { "BGM", "Música de fondo", "背景音量", "背景音量" } },
            { "SfxVolume", new string[] { "SFX", "Efectos especiales", "效果音量", "效果音量" } },
            { "Language", new string[] { "Language", "Idioma", "語言", "语言" } },
            { "ShowTutorial", new string[] { "Show Tutorial", "Mostrar Tutorial", "顯示教學", "显示教程" } },

            { "LeftClickTip", new string[] { "Move", "Mover", "移動", "移动" } },
            { "RightClickTip", new string[] { "Hack Dead Robots", "Hackear robots muertos", "駭入機械殘骸", "黑入机械残骸" } },

            { "EnergyBarLabel", new string[] { "Energy", "Energía", "能量", "能量" } },
            { "ProgressBarDescription", new string[] { "Hacking into the Rocket", "Hackear la nave espacial", "駭入火箭發射裝置", "黑入火箭发射装置" } },

            { "MissionComplete", new string[] { "Mission Complete", "Misión Cumplida", "任務完成", "任务完成" } },
            { "MissionFailed", new string[] { "Mission Failed", "Misión Fallida", "任務失敗", "任务失败" } },
        };

        public static string GetText(string identifier)
        {
            // Returns null for an unknown identifier, which TextLoader takes as a signal to leave
            // its text unchanged.
            if (!TextDict.TryGetValue(identifier, out string[] translations)) return null;

            // For example, a language value of 2 makes "StartButton" return the third entry of its
            // array.
            return translations[(int)Settings.Current.Language];
        }

        public static void RefreshTextInScene()
        {
            TextLoader[] textLoaderArray = GameObject.FindObjectsOfType<TextLoader>();
            foreach (TextLoader textLoader in textLoaderArray)
            {
                textLoader.LoadText();
            }
        }

        public static Languages DetectSystemLanguage()
        {
            // Only English, Spanish and the two Chinese scripts have entries. Every other system
            // language, including SystemLanguage.Chinese with no script, maps to English.
            return Application.systemLanguage switch
            {
                SystemLanguage.English => Languages.English,
                SystemLanguage.Spanish => Languages.Spanish,

                SystemLanguage.ChineseTraditional => Languages.ChineseTraditional,
                SystemLanguage.ChineseSimplified => Languages.ChineseSimplified,

                _ => Languages.English,
            };
        }
    }
}
