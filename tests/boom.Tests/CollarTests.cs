using System.Linq;
using Boom;
using RimWorld;
using RimWorldHost;
using Verse;
using Xunit;

namespace boom.Tests
{
    public class CollarTests
    {
        readonly Pawn pawn = Game.MakePawn();
        /// <summary>
        /// inside lies among MakePawn's allowed cells (0..4, 0, 0..4); outside does not.
        /// </summary>
        static readonly IntVec3 inside = new(1, 0, 1), outside = new(9, 0, 9);

        /// <summary>
        /// xUnit builds a new instance for each test, so each gets its own pawn; the def database
        /// and the tick clock are static, so the defs are added again, each replacing its namesake,
        /// and the clock goes back to 0.
        /// </summary>
        public CollarTests()
        {
            Game.LoadDefs();
            Find.TickManager.TicksGame = 0;
        }

        Apparel Wear(string defName) => Game.Wear(pawn, DefDatabase<ThingDef>.GetNamed(defName));

        static float Tick(Apparel collar, int ticks)
        {
            Game.Tick(collar, ticks);
            return collar.GetComp<CompBombNecklace>().Energy;
        }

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
            Assert.Equal(10f, Tick(collar, 1));
            pawn.Position = outside;
            // From full, 30 ticks outside are expected to leave 7, and 40 ticks back inside to
            // refill it to 10, to three decimal places.
            Assert.Equal(7f, Tick(collar, 30), 3);
            pawn.Position = inside;
            Assert.Equal(10f, Tick(collar, 40), 3);

            // A collar with no wearer is expected to fill from 3 to 10 in a single tick.
            collar.Wearer = null;
            collar.GetComp<CompBombNecklace>().energy = 3f;
            Assert.Equal(10f, Tick(collar, 1));
        }

        [Fact]
        public void ExplosiveCollarBlowsUpAndVanishes()
        {
            var collar = Wear("Apparel_SlaveCollar_Explosive");
            pawn.Position = outside;
            Tick(collar, 100);
            Assert.False(collar.Destroyed);
            // The 101st tick outside is the one expected to set it off.
            Tick(collar, 1);

            Assert.True(collar.Destroyed);
            Assert.Null(collar.Wearer);
            Assert.Equal((outside, 1.5f, DamageDefOf.Bomb, 50), Assert.Single(pawn.Map.explosions));
            var neck = pawn.def.race.body.AllParts.Single(p => p.def.defName == "Neck");
            var hediff = Assert.Single(pawn.health.hediffs);
            Assert.Equal((HediffDefOf.MissingBodyPart, neck), (hediff.def, hediff.Part));
            Assert.Equal((neck, 20f), (pawn.damageTaken.Single().HitPart, pawn.damageTaken.Single().Amount));
        }

        [Fact]
        public void BuiltInChargeDrainsOnThePawn()
        {
            pawn.comps.Add(new CompBombNecklace { parent = pawn });
            pawn.Position = outside;
            Game.Tick(pawn, 101);
            Assert.Equal(0f, pawn.GetComp<CompBombNecklace>().Energy, 3);
        }

        [Theory]
        [InlineData("Apparel_SlaveCollar_Electric", "ElectricShock")]
        [InlineData("Apparel_SlaveCollar_Crypto", "CryptoStasis")]
        public void ShockAndStasisCollarsFireAndRefill(string defName, string hediff)
        {
            var collar = Wear(defName);
            pawn.Position = outside;
            Tick(collar, 100);
            Assert.Empty(pawn.health.hediffs);
            pawn.Position = inside;

            Assert.Equal(10f, Tick(collar, 1));
            Assert.Equal(hediff, Assert.Single(pawn.health.hediffs).def.defName);
            Assert.False(collar.Destroyed);
        }

        [Fact]
        public void ChargeBarShowsWhileDraftedOrAfterKeepDisplaying()
        {
            var comp = Wear("Apparel_SlaveCollar_Electric").GetComp<CompBombNecklace>();
            Assert.Empty(comp.CompGetWornGizmosExtra());

            pawn.Drafted = true;
            comp.energy = 2.5f;
            Assert.Single(comp.CompGetWornGizmosExtra()).GizmoOnGUI(new UnityEngine.Vector2(0f, 0f), 200f, new GizmoRenderParms());
            // 2.5 of the full 10 is expected to show as a bar a quarter full.
            Assert.Equal(0.25f, Widgets.lastFillPercent);

            pawn.Drafted = false;
            comp.KeepDisplaying();
            // After KeepDisplaying the bar is expected to stay for 999 more ticks and be gone at
            // the 1000th, though the pawn is no longer drafted.
            Find.TickManager.TicksGame += 999;
            Assert.Single(comp.CompGetWornGizmosExtra());
            Find.TickManager.TicksGame++;
            Assert.Empty(comp.CompGetWornGizmosExtra());
        }

        [Fact]
        public void LoadedCollarKeepsItsCharge()
        {
            var collar = Wear("Apparel_SlaveCollar_Electric");
            pawn.Position = outside;
            Tick(collar, 40);
            Game.Save(collar);
            // Load gives a new collar instance, so the expected 5.9, not a full charge, shows that
            // the saved energy carried over.
            Assert.Equal(5.9f, Tick(Game.Load(collar), 1), 3);
        }
    }
}
