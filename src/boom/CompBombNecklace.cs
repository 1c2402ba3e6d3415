/*
 * Runs a charge on a collar or a pawn: it fills to 10 once the state first reads Active, drains
 * 0.1 per tick while the wearer stands on a forbidden cell or outside their allowed area, and
 * refills by the same step elsewhere. When the charge goes below zero, Trigger() acts by collar def:
 * the explosive one blows up and vanishes, and the electric and crypto ones fire their effect and
 * refill. Gizmos come from the worn or the unworn hook, depending on whether the parent is
 * apparel.
 */
using System.Collections.Generic;
using Verse;

using RimWorld;
using UnityEngine;
using System.Linq;
using System;

namespace Boom
{
    [StaticConstructorOnStartup]
    public partial class CompBombNecklace : ThingComp
    {
        /// <summary>
        /// Starts at -1, so ShieldState reads Active unless this value is raised above zero.
        /// </summary>
        protected int ticksToReset = -1;

        /// <summary>
        /// Tick of the last KeepDisplaying call. It starts far in the past so the display window is
        /// closed at first.
        /// </summary>
        protected int lastKeepDisplayTick = -9999;

        public float energy = 0f;

        public List<Area> AllAreas;

        /// <summary>
        /// Set after the first full charge, so the one-time fill in CompTick happens once; it is
        /// saved with the game.
        /// </summary>
        private bool filledOnce = false;

        private bool Boom = false;

        /// <summary>
        /// Length, in ticks, of the display window opened by KeepDisplaying.
        /// </summary>
        private int KeepDisplayingTicks = 1000;

        public CompProperties_BombNecklace Props
        {
            get
            {
                return (CompProperties_BombNecklace)props;
            }
        }

        public float EnergyMax
        {
            get
            {
                return 10f;
            }
        }

        private float EnergyGainPerTick
        {
            get
            {
                return 0.1f;
            }
        }

        public float Energy => energy;

        private SimpleSlaveryCollars.SlaveCollar_Explosive slaveCollar_Explosive;
        private SimpleSlaveryCollars.SlaveCollar_Electric slaveCollar_Electric;
        private SimpleSlaveryCollars.SlaveCollar_Crypto slaveCollar_Crypto;

        public ShieldState ShieldState
        {
            get
            {

                // A parent pawn that is charging or self-shut-down counts as Disabled whatever
                // ticksToReset holds. CompTick then stops draining and refilling.
                if (parent is Pawn pawn && (RestUtility.IsCharging(pawn) || RestUtility.IsSelfShutdown(pawn)))
                {
                    return ShieldState.Disabled;
                }
                if (ticksToReset <= 0)
                {
                    return ShieldState.Active;
                }
                return ShieldState.Resetting;
            }
        }

        /// <summary>
        /// Each rule returns on its first match. Hostile non-prisoners, drafted pawns and aggro
        /// mental states always show. Otherwise the bar shows for 1000 ticks after KeepDisplaying,
        /// or for a selected colony mech.
        /// </summary>
        protected bool ShouldDisplay
        {
            get
            {
                Pawn pawnOwner = PawnOwner;
                if (!pawnOwner.Spawned || pawnOwner.Dead)
                {
                    return false;
                }
                if (pawnOwner.InAggroMentalState)
                {
                    return true;
                }
                if (pawnOwner.Drafted)
                {
                    return true;
                }
                if (pawnOwner.Faction.HostileTo(Faction.OfPlayer) && !pawnOwner.IsPrisoner)
                {
                    return true;
                }
                if (Find.TickManager.TicksGame < lastKeepDisplayTick + KeepDisplayingTicks)
                {
                    return true;
                }
                if (ModsConfig.BiotechActive && pawnOwner.IsColonyMech)
                {
                    if (Find.Selector.SingleSelectedThing == pawnOwner)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        protected Pawn PawnOwner
        {
            get
            {
                if (parent is Apparel apparel)
                {
                    return apparel.Wearer;
                }
                if (parent is Pawn pawn)
                {
                    return pawn;
                }
                return null;
            }
        }

        
        public bool IsApparel => this.parent is Apparel;

        private bool IsBuiltIn => !this.IsApparel;

        /// <summary>
        /// The wearer's area restriction on their current map, or null when they have none.
        /// </summary>
        private Area AllowedArea
        {
            get
            {
                return ((Apparel)parent).Wearer.playerSettings.AreaRestrictionInPawnCurrentMap;
            }
        }
        /// <summary>
        /// Saves and loads the charge, the one-time fill flag and the display tick, so a loaded
        /// collar keeps its countdown.
        /// </summary>
        public override void PostExposeData()
        {
            base.PostExposeData();
            Scribe_Values.Look(ref energy, "energy", 0f);
            Scribe_Values.Look(ref filledOnce, "setting", false);
            Scribe_Values.Look(ref Boom, "Boom", false);
            Scribe_Values.Look(ref ticksToReset, "ticksToReset", -1);
            Scribe_Values.Look(ref lastKeepDisplayTick, "lastKeepDisplayTick", 0);
        }

        /// <summary>
        /// Only apparel adds gizmos here, and only built-in parents add them in CompGetGizmosExtra
        /// below, so the status gizmos appear once.
        /// </summary>
        public override IEnumerable<Gizmo> CompGetWornGizmosExtra()
        {
            foreach (Gizmo item in base.CompGetWornGizmosExtra())
            {
                yield return item;
            }
            if (!this.IsApparel) { yield break; }
            foreach (Gizmo gizmo in GetGizmos())
            {
                yield return gizmo;
            }
        }
        /// <summary>
        /// The charge bar, while ShouldDisplay says it shows.
        /// </summary>
        private IEnumerable<Gizmo> GetGizmos()
        {
            if (ShouldDisplay)
            {
                yield return new Gizmo_BoomStatus { necklace = this };
            }
        }
        public override IEnumerable<Gizmo> CompGetGizmosExtra()
        {
            foreach (Gizmo item in base.CompGetGizmosExtra())
            {
                yield return item;
            }
            if (!this.IsBuiltIn) { yield break; }
            foreach (Gizmo gizmo in GetGizmos())
            {
                yield return gizmo;
            }
        }
        public override void CompTick()
        {
            base.CompTick();

            // Checked before the state gate below: once drained, the charge stops at zero or just
            // under it, so a value below zero triggers the collar on the next tick.
            if (energy < 0f)
            {
                Trigger();
            }

            // An unworn collar is held at full charge.
            if (PawnOwner == null)
            {
                energy = EnergyMax;
            }

            
            // First fill: a new collar starts at 0 and would trigger on its first slip below zero,
            // so it is topped up to 10 once.
            if (ShieldState == ShieldState.Active && !filledOnce)
            {
                energy = EnergyMax;
                filledOnce = true;
            }



                // Drains and refills only while Active, after the first fill, and with charge
                // left. A charge at zero or below is left for the check at the top of the method.
                if (!((this.ShieldState == ShieldState.Active) && (this.filledOnce) && (this.energy > 0f))) { return; }

                Pawn wearer = PawnOwner;
                if (wearer == null) return;

                // Example: from 10, about 100 ticks on a forbidden cell or outside the allowed
                // area bring the charge to zero. One more tick pushes it below zero and triggers
                // the collar. Each tick back inside adds 0.1 until the charge reaches 10.
                if ((wearer.Position.IsForbidden(wearer)) || (!wearer.Position.InAllowedArea(wearer)))
                {
                    this.energy -= this.EnergyGainPerTick;
                }else if (this.energy < this.EnergyMax)
                {
                    this.energy += this.EnergyGainPerTick;
                }
        }
        /// <summary>
        /// The three def checks are independent ifs, so a collar whose def matches none of them
        /// does nothing. Its charge then stays below zero, and this runs again every tick.
        /// </summary>
        private void Trigger()
        {
            Pawn pawn = PawnOwner;


            Thing thing = pawn;
            // GetNamed with true reports an error if the def is missing.
            if (parent.def == DefDatabase<ThingDef>.GetNamed("Apparel_SlaveCollar_Explosive", true))
            {
                slaveCollar_Explosive = (SimpleSlaveryCollars.SlaveCollar_Explosive)this.parent;
                // A Bomb explosion at the wearer's cell, radius 1.5 and 50 damage, that leaves
                // fire-foam filth.
                GenExplosion.DoExplosion(pawn.Position, pawn.Map, 1.5f, DamageDefOf.Bomb, null, 50, -1f, null, null, null, null, ThingDefOf.Filth_FireFoam, 0f, 1, null, false, null, 0f, 1, 0f, false, null, null, null, true, 1f, 0f);
                if (!(thing is Corpse))
                {
                    List<BodyPartRecord> allParts = pawn.def.race.body.AllParts;
                    // Finds the first body part tagged for breathing, eating and talking at once,
                    // puts the hediff on it, deals 20 Bomb damage there and stops searching.
                    for (int i = 0; i < allParts.Count; i++)
                    {
                        BodyPartRecord bodyPartRecord = allParts[i];
                        if (bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.BreathingPathway) && bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.EatingPathway) && bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.TalkingPathway))
                        {
                            pawn.health.AddHediff(HediffDefOf.MissingBodyPart, bodyPartRecord, null);
                            pawn.TakeDamage(new DamageInfo(DamageDefOf.Bomb, 20, 0, -1f, null, bodyPartRecord, null, DamageInfo.SourceCategory.ThingOrUnknown, null, true, true, QualityCategory.Normal, true));
                            break;
                        }
                    }
                }
                // Vanish removes the collar with no remains, so the comp never ticks again.
                this.parent.Destroy(DestroyMode.Vanish);

            }
            if (parent.def == DefDatabase<ThingDef>.GetNamed("Apparel_SlaveCollar_Electric", true))
            {
                slaveCollar_Electric = (SimpleSlaveryCollars.SlaveCollar_Electric)this.parent;
                slaveCollar_Electric.Zap();
                // Refills after the shock, so the wearer gets another full countdown before the
                // next shock.
                this.energy = this.EnergyMax;
            }
            if (parent.def == DefDatabase<ThingDef>.GetNamed("Apparel_SlaveCollar_Crypto", true))
            {
                slaveCollar_Crypto = (SimpleSlaveryCollars.SlaveCollar_Crypto)this.parent;
                slaveCollar_Crypto.CryptoStasis();
                // Refills after stasis, as the electric branch does.
                this.energy = this.EnergyMax;
            }

        }
        /// <summary>
        /// Adds a missing-part hediff to every part tagged for breathing, eating and talking, kills
        /// the wearer if still alive, and removes the collar with no remains.
        /// </summary>
        private void KillWearer()
        {

            Pawn pawn = ((Apparel)parent).Wearer;
            List<BodyPartRecord> allParts = pawn.def.race.body.AllParts;
            for (int i = 0; i < allParts.Count; i++)
            {
                BodyPartRecord bodyPartRecord = allParts[i];
                if (bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.BreathingPathway) && bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.EatingPathway) && bodyPartRecord.def.tags.Contains(BodyPartTagDefOf.TalkingPathway))
                {
                    pawn.health.AddHediff(HediffDefOf.MissingBodyPart, bodyPartRecord, null);

                }
            }

            if (!pawn.Dead)
            {
                pawn.Kill(null);
            }
            this.parent.Destroy(DestroyMode.Vanish);

        }

        /// <summary>
        /// Opens the 1000-tick display window that ShouldDisplay checks.
        /// </summary>
        public void KeepDisplaying()
        {
            lastKeepDisplayTick = Find.TickManager.TicksGame;
        }

        private void EmptyEnergy() {
            energy = 0;
        }

        private void FillEnergy()
        {
            energy = EnergyMax;
        }

    }
}
