using System.Collections.Generic;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Units
{
    /// <summary>
    /// Squad leader that its units follow; holds the squad's revive energy and colour.
    /// </summary>
    public class Node : MonoBehaviour
    {
        [Header("Properties")]
        public bool IsNeutral;
        public int ReviveEnergy;

        [Header("Units")]
        public string UnitName;
        public int NumUnits;
        public float SpawnRadius;

        [HideInInspector] public List<Unit> UnitList = new List<Unit>();
        [HideInInspector] public bool IsCommanded;

        private bool HasSpawned;
        private ColorManager ColorManager;
        private int ColorIndex = -1;

        /// <summary>
        /// Creates the node's own units once, from the pool, around the node.
        /// </summary>
        public void SpawnUnits()
        {
            if (HasSpawned) return;

            for (int i = 0; i < NumUnits; i++)
            {
                Vector2 position = (Vector2)transform.position + Random.insideUnitCircle * SpawnRadius;
                RegisterUnit(ObjectPool.Instance.Spawn(UnitName, position).GetComponent<Unit>());
            }
            SetHasSpawned();
        }

        public void SetHasSpawned()
        {
            HasSpawned = true;
        }

        public void RegisterUnit(Unit unit)
        {
            unit.NodeToFollow = this;
            UnitList.Add(unit);
            unit.Revive();
        }

        /// <summary>
        /// With its last unit gone the player's node loses the game; another node drops its energy
        /// as orbs and leaves the map.
        /// </summary>
        public void RemoveUnit(Unit unit)
        {
            UnitList.Remove(unit);
            if (UnitList.Count > 0) return;

            GameManager gameManager = CommonUtils.GetGameManager();
            if (this == gameManager.Player.PlayerNode)
            {
                gameManager.SetGameover(false);
                return;
            }

            gameManager.MapGenerator.DropEnergyOrb(transform.position, ReviveEnergy);
            gameManager.MapGenerator.NotifyNodeDeath();
            if (ColorIndex >= 0)
            {
                GetColorManager().UnuseColor(ColorIndex);
            }
            Destroy(gameObject);
        }

        public bool CanRevive()
        {
            return ReviveEnergy >= Parameters.ReviveEnergyCost;
        }

        /// <summary>
        /// Revives every corpse in the revive circle around the squad into this node. Energy is
        /// spent only when one came back, and the result says so.
        /// </summary>
        public bool Revive()
        {
            Vector2 center = GetUnitsCenter();
            Unit[] corpses = UnitUtils.GetUnitsInRadius(center, Parameters.ReviveRadius, false);
            if (corpses.Length == 0) return false;

            foreach (Unit corpse in corpses)
            {
                RegisterUnit(corpse);
            }
            ReviveEnergy -= Parameters.ReviveEnergyCost;

            if (CommonUtils.IsOnScreen(center))
            {
                CommonUtils.GetGameManager().AudioManager.PlaySfx("Revive");
            }
            return true;
        }

        public bool IsEnergyFull()
        {
            return ReviveEnergy >= Parameters.ReviveMaxEnergy;
        }

        public void RefillEnergy(int energy)
        {
            ReviveEnergy = Mathf.Min(ReviveEnergy + energy, Parameters.ReviveMaxEnergy);
        }

        /// <summary>
        /// Picked on first use, since units ask for it as they are registered, before Start.
        /// </summary>
        public Color GetColor()
        {
            if (ColorIndex < 0)
            {
                if (IsNeutral)
                {
                    ColorIndex = ColorManager.NeutralColorIndex;
                }
                else if (this == CommonUtils.GetGameManager().Player.PlayerNode)
                {
                    ColorIndex = GetColorManager().GetPlayerColorIndex();
                }
                else
                {
                    ColorIndex = GetColorManager().GetRandomColorIndexLeastUsed();
                }
            }
            return GetColorManager().GetColor(ColorIndex);
        }

        /// <summary>
        /// The centre of the units' colliders, the point the revive circle follows.
        /// </summary>
        private Vector2 GetUnitsCenter()
        {
            if (UnitList.Count == 0) return transform.position;

            Bounds bounds = UnitList[0].Collider.bounds;
            foreach (Unit unit in UnitList)
            {
                bounds.Encapsulate(unit.Collider.bounds);
            }
            return bounds.center;
        }

        private ColorManager GetColorManager()
        {
            if (!ColorManager)
            {
                ColorManager = FindObjectOfType<ColorManager>();
            }
            return ColorManager;
        }
    }
}
