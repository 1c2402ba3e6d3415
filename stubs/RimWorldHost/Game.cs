// A stand-in for the RimWorld game: it loads the collar defs and the Boom mod's patch, makes a map and a
// pawn with an allowed area, and plays the game's part for the commands read from standard input.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using Boom;
using RimWorld;
using Verse;

namespace RimWorldHost
{
    public static class Game
    {
        /// <summary>Adds the collar defs to the DefDatabase, patched as the mod's patch file says.</summary>
        public static void LoadDefs()
        {
            string dir = AppContext.BaseDirectory;
            var defs = XDocument.Load(dir + "SimpleSlaveryCollars.xml");
            // Every Operation is applied as an add of its value's child elements to each node its
            // xpath selects; its Class attribute, which picks the kind of operation in the game,
            // is not read.
            foreach (var operation in XDocument.Load(dir + "BombNecklace.xml").Root.Elements("Operation"))
                foreach (var node in defs.XPathSelectElements(operation.Element("xpath").Value).ToList())
                    node.Add(operation.Element("value").Elements());
            // Each comp entry becomes a default-constructed instance of its Class type; its child
            // elements are not read, where the game would fill the properties' fields from them.
            foreach (var def in defs.Root.Elements("ThingDef"))
                DefDatabase<ThingDef>.Add(new ThingDef
                {
                    defName = def.Element("defName").Value,
                    thingClass = TypeNamed(def.Element("thingClass").Value),
                    comps = def.Element("comps").Elements()
                        .Select(li => (CompProperties)Activator.CreateInstance(TypeNamed(li.Attribute("Class").Value))).ToList(),
                });
        }

        static Type TypeNamed(string name) =>
            new[] { typeof(Thing).Assembly, Assembly.Load("boom") }.Select(a => a.GetType(name)).First(t => t != null);

        /// <summary>A player pawn standing in its allowed area, the cells (0..4, 0, 0..4), on a new map.</summary>
        public static Pawn MakePawn()
        {
            var neck = new BodyPartDef { defName = "Neck", tags = { BodyPartTagDefOf.BreathingPathway, BodyPartTagDefOf.EatingPathway, BodyPartTagDefOf.TalkingPathway } };
            var pawn = new Pawn { Map = new Map(), Faction = Faction.OfPlayer, Position = new IntVec3(2, 0, 2) };
            pawn.def = new ThingDef { race = new RaceProperties { body = new BodyDef { AllParts = { new() { def = new BodyPartDef { defName = "Torso" } }, new() { def = neck } } } } };
            pawn.playerSettings.AreaRestrictionInPawnCurrentMap = new Area();
            for (int i = 0; i < 25; i++) pawn.playerSettings.AreaRestrictionInPawnCurrentMap.Add(new IntVec3(i / 5, 0, i % 5));
            return pawn;
        }

        public static Apparel Wear(Pawn pawn, ThingDef def)
        {
            var collar = (Apparel)ThingMaker.MakeThing(def);
            collar.Wearer = pawn;
            return collar;
        }

        public static void Tick(ThingWithComps thing, int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                Find.TickManager.TicksGame++;
                // Only this one thing is ticked, not every thing on a map as in the game, and a
                // null or destroyed thing is skipped while the clock still advances.
                if (thing is { Destroyed: false }) thing.Tick();
            }
        }

        public static void Save(Apparel collar) => ExposeData(collar, LoadSaveMode.Saving);

        /// <summary>A new collar of the saved one's def, on the same pawn, with the saved values.</summary>
        public static Apparel Load(Apparel saved) => ExposeData(Wear(saved.Wearer, saved.def), LoadSaveMode.LoadingVars);

        static Apparel ExposeData(Apparel collar, LoadSaveMode mode)
        {
            Scribe.mode = mode;
            collar.GetComp<CompBombNecklace>().PostExposeData();
            Scribe.mode = LoadSaveMode.Inactive;
            return collar;
        }

        static void Main()
        {
            LoadDefs();
            Pawn pawn = MakePawn();
            Apparel collar = null;
            int hediffs = 0, damage = 0, explosions = 0;
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
                switch (words[0])
                {
                    case "wear":
                        ThingDef def = DefDatabase<ThingDef>.GetNamed(words[1]);
                        if (def != null) collar = Wear(pawn, def);
                        break;
                    case "goto":
                        pawn.Position = new IntVec3(int.Parse(words[1]), 0, int.Parse(words[2]));
                        break;
                    case "tick":
                        Tick(collar, int.Parse(words[1]));
                        break;
                    case "draft":
                        pawn.Drafted = !pawn.Drafted;
                        break;
                    case "gizmos":
                        foreach (Gizmo gizmo in collar.GetComp<CompBombNecklace>().CompGetWornGizmosExtra())
                        {
                            gizmo.GizmoOnGUI(new UnityEngine.Vector2(0f, 0f), 200f, new GizmoRenderParms());
                            Console.WriteLine($"bar {Widgets.lastFillPercent:0.##} tip {TooltipHandler.lastTip}");
                        }
                        break;
                    case "save":
                        Save(collar);
                        break;
                    case "load":
                        collar = Load(collar);
                        break;
                }
                Console.WriteLine($"tick {Find.TickManager.TicksGame} cell {pawn.Position} energy {collar?.GetComp<CompBombNecklace>().Energy:0.##} destroyed {collar?.Destroyed}");
                foreach (Hediff h in pawn.health.hediffs.Skip(hediffs))
                    Console.WriteLine($"  hediff {h.def.defName} on {h.Part?.def.defName ?? "whole body"}");
                foreach (DamageInfo d in pawn.damageTaken.Skip(damage))
                    Console.WriteLine($"  damage {d.Def.defName} {d.Amount} on {d.HitPart.def.defName}");
                foreach (var e in pawn.Map.explosions.Skip(explosions))
                    Console.WriteLine($"  explosion {e.damType.defName} {e.damAmount} radius {e.radius} at {e.center}");
                (hediffs, damage, explosions) = (pawn.health.hediffs.Count, pawn.damageTaken.Count, pawn.Map.explosions.Count);
            }
        }
    }
}
