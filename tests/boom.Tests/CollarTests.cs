using System.Linq;
using Boom;
using RimWorld;
using RimWorldHost;
using SimpleSlaveryCollars;
using UnityEngine;
using Verse;
using Xunit;

namespace boom.Tests
{
    public class CollarTests
    {
        readonly Pawn pawn = Game.MakePawn();

        public CollarTests()
        {
            Game.LoadDefs();
            Find.TickManager.TicksGame = 0;
        }

        Apparel Wear(string defName) => Game.Wear(pawn, DefDatabase<ThingDef>.GetNamed(defName));

        static void Tick(Apparel collar, int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                Find.TickManager.TicksGame++;
                collar.Tick();
            }
        }

        static float Energy(Apparel collar) => collar.GetComp<CompBombNecklace>().Energy;

        [Theory]
        [InlineData("Apparel_SlaveCollar_Explosive")]
        [InlineData("Apparel_SlaveCollar_Electric")]
        [InlineData("Apparel_SlaveCollar_Crypto")]
        public void PatchedCollarCarriesTheComp(string defName) =>
            Assert.NotNull(Wear(defName).GetComp<CompBombNecklace>());

        [Fact]
        public void ChargeFillsDrainsOutsideTheAreaAndRefillsInside()
        {
            var collar = Wear("Apparel_SlaveCollar_Electric");
            Tick(collar, 1);
            Assert.Equal(10f, Energy(collar));
            pawn.Position = new IntVec3(7, 0, 7);
            Tick(collar, 30);
            Assert.Equal(7f, Energy(collar), 3);
            pawn.Position = new IntVec3(1, 0, 1);
            Tick(collar, 40);
            Assert.Equal(10f, Energy(collar), 3);

            collar.Wearer = null;
            collar.GetComp<CompBombNecklace>().energy = 3f;
            Tick(collar, 1);
            Assert.Equal(10f, Energy(collar));
        }

        [Fact]
        public void ExplosiveCollarBlowsUpAndVanishes()
        {
            var collar = Wear("Apparel_SlaveCollar_Explosive");
            Tick(collar, 1);
            pawn.Position = new IntVec3(9, 0, 9);
            Tick(collar, 100);
            Assert.False(collar.Destroyed);
            Tick(collar, 1);

            Assert.True(collar.Destroyed);
            Assert.Null(collar.Wearer);
            var explosion = Assert.Single(pawn.Map.explosions);
            Assert.Equal((new IntVec3(9, 0, 9), 1.5f, DamageDefOf.Bomb, 50), explosion);
            var jaw = pawn.def.race.body.AllParts.Single(p => p.def.defName == "Jaw");
            Assert.Same(jaw, Assert.Single(pawn.health.hediffs).Part);
            var damage = Assert.Single(pawn.damageTaken);
            Assert.Equal((jaw, 20f), (damage.HitPart, damage.Amount));
        }

        [Theory]
        [InlineData("Apparel_SlaveCollar_Electric", "ElectricShock")]
        [InlineData("Apparel_SlaveCollar_Crypto", "CryptoStasis")]
        public void ShockAndStasisCollarsFireAndRefill(string defName, string hediff)
        {
            var collar = Wear(defName);
            Tick(collar, 1);
            pawn.Position = new IntVec3(9, 0, 9);
            Tick(collar, 100);
            Assert.Empty(pawn.health.hediffs);
            pawn.Position = new IntVec3(1, 0, 1);
            Tick(collar, 1);

            Assert.Equal(hediff, Assert.Single(pawn.health.hediffs).def.defName);
            Assert.Equal(10f, Energy(collar));
            Assert.False(collar.Destroyed);
        }

        [Fact]
        public void ChargeBarShowsWhileDraftedOrAfterKeepDisplaying()
        {
            var collar = Wear("Apparel_SlaveCollar_Electric");
            var comp = collar.GetComp<CompBombNecklace>();
            Tick(collar, 1);
            Assert.Empty(comp.CompGetWornGizmosExtra());

            pawn.Drafted = true;
            comp.energy = 2.5f;
            var bar = Assert.Single(comp.CompGetWornGizmosExtra());
            bar.GizmoOnGUI(new Vector2(0f, 0f), 200f, new GizmoRenderParms());
            Assert.Equal(0.25f, Widgets.lastFillPercent);

            pawn.Drafted = false;
            comp.KeepDisplaying();
            Find.TickManager.TicksGame += 999;
            Assert.Single(comp.CompGetWornGizmosExtra());
            Find.TickManager.TicksGame++;
            Assert.Empty(comp.CompGetWornGizmosExtra());
        }

        [Fact]
        public void LoadedCollarKeepsItsCharge()
        {
            var collar = Wear("Apparel_SlaveCollar_Electric");
            Tick(collar, 1);
            pawn.Position = new IntVec3(9, 0, 9);
            Tick(collar, 40);
            Scribe.mode = LoadSaveMode.Saving;
            collar.GetComp<CompBombNecklace>().PostExposeData();

            var loaded = Wear("Apparel_SlaveCollar_Electric");
            Scribe.mode = LoadSaveMode.LoadingVars;
            loaded.GetComp<CompBombNecklace>().PostExposeData();
            Scribe.mode = LoadSaveMode.Inactive;
            Tick(loaded, 1);
            Assert.Equal(5.9f, Energy(loaded), 3);
        }
    }
}
