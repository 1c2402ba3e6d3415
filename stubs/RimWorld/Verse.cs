// A stand-in for the RimWorld game (namespaces Verse and RimWorld): only the types and members that
// the Boom mod calls, doing plainly what the game does, so that the mod's code runs outside the game.
using System;
using System.Collections.Generic;
using System.Linq;
using RimWorld;

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute { }

    public class Def { public string defName; }
    public class DamageDef : Def { }
    public class HediffDef : Def { }
    public class BodyPartTagDef : Def { }
    public class BodyPartDef : Def { public List<BodyPartTagDef> tags = new(); }
    public class BodyPartRecord { public BodyPartDef def; }
    public class BodyDef : Def { public List<BodyPartRecord> AllParts = new(); }
    public class RaceProperties { public BodyDef body; }

    public class ThingDef : Def
    {
        public Type thingClass;
        public List<CompProperties> comps = new();
        public RaceProperties race;
    }

    public static class DamageDefOf { public static DamageDef Bomb = new() { defName = "Bomb" }; }

    public static class DefDatabase<T> where T : Def
    {
        static readonly Dictionary<string, T> defs = new();

        public static void Add(T def) => defs[def.defName] = def;

        public static T GetNamed(string defName, bool errorOnFail = true)
        {
            if (defs.TryGetValue(defName, out T def)) return def;
            // A missing def is reported on standard error rather than through the game's log, and
            // the call still returns null.
            if (errorOnFail) Console.Error.WriteLine($"Failed to find {typeof(T).Name} named {defName}.");
            return null;
        }
    }

    public class CompProperties { public Type compClass; }

    public abstract class ThingComp
    {
        public ThingWithComps parent;
        public CompProperties props;
        public virtual void CompTick() { }
        public virtual void PostExposeData() { }
        public virtual IEnumerable<Gizmo> CompGetWornGizmosExtra() { yield break; }
        public virtual IEnumerable<Gizmo> CompGetGizmosExtra() { yield break; }
    }

    public enum DestroyMode { Vanish }

    public class Thing
    {
        public ThingDef def;
        public bool Destroyed;

        /// <summary>
        /// Only the flag is set; nothing is despawned or taken off a map, unlike the game's
        /// Destroy.
        /// </summary>
        public virtual void Destroy(DestroyMode mode = DestroyMode.Vanish) => Destroyed = true;
    }

    public class ThingWithComps : Thing
    {
        public List<ThingComp> comps = new();

        public T GetComp<T>() where T : ThingComp => comps.OfType<T>().FirstOrDefault();

        public void InitializeComps()
        {
            foreach (CompProperties props in def.comps)
            {
                var comp = (ThingComp)Activator.CreateInstance(props.compClass);
                comp.parent = this;
                comp.props = props;
                comps.Add(comp);
            }
        }

        public void Tick() => comps.ForEach(c => c.CompTick());
    }

    public static class ThingMaker
    {
        public static Thing MakeThing(ThingDef def)
        {
            var thing = (Thing)Activator.CreateInstance(def.thingClass);
            thing.def = def;
            (thing as ThingWithComps)?.InitializeComps();
            return thing;
        }
    }

    public class Corpse : ThingWithComps { }

    public record struct IntVec3(int x, int y, int z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public static class CellUtility
    {
        public static bool InAllowedArea(this IntVec3 c, Pawn pawn)
        {
            Area area = pawn.playerSettings.AreaRestrictionInPawnCurrentMap;
            return area == null || area.Contains(c);
        }
    }

    public class Area : HashSet<IntVec3> { }

    public class Map { public List<(IntVec3 center, float radius, DamageDef damType, int damAmount)> explosions = new(); }

    public class Pawn_PlayerSettings { public Area AreaRestrictionInPawnCurrentMap; }

    public class Hediff { public HediffDef def; public BodyPartRecord Part; }

    public class Pawn_HealthTracker
    {
        public List<Hediff> hediffs = new();

        /// <summary>
        /// Only the def and part are listed: the hediff gets no severity, and nothing else in the
        /// tracker responds to it.
        /// </summary>
        public void AddHediff(HediffDef def, BodyPartRecord part, DamageInfo dinfo) =>
            hediffs.Add(new Hediff { def = def, Part = part });
    }

    public class Pawn : ThingWithComps
    {
        public IntVec3 Position;
        public Map Map;
        public Faction Faction;
        public bool Dead, Drafted, InAggroMentalState, IsPrisoner, IsColonyMech;
        public Pawn_PlayerSettings playerSettings = new();
        public Pawn_HealthTracker health = new();
        public List<DamageInfo> damageTaken = new();

        public bool Spawned => Map != null && !Dead;
        /// <summary>
        /// TakeDamage only records the damage info and Kill only sets Dead; in the game the damage
        /// would be applied as injuries and a corpse would be left.
        /// </summary>
        public void TakeDamage(DamageInfo dinfo) => damageTaken.Add(dinfo);
        public void Kill(DamageInfo dinfo) => Dead = true;
    }

    public record DamageInfo(DamageDef Def, float Amount, float ArmorPenetration, float Angle, Thing Instigator,
        BodyPartRecord HitPart, ThingDef Weapon, DamageInfo.SourceCategory Category, Thing IntendedTarget,
        bool InstigatorGuilty, bool SpawnFilth, QualityCategory WeaponQuality, bool CheckForJobOverride)
    {
        public enum SourceCategory { ThingOrUnknown }
    }

    public static class GenExplosion
    {
        /// <summary>
        /// Nothing in the radius is damaged: the explosion is only listed on the map.
        /// </summary>
        public static void DoExplosion(IntVec3 center, Map map, float radius, DamageDef damType, Thing instigator,
            int damAmount, float armorPenetration, object explosionSound, ThingDef weapon, ThingDef projectile,
            Thing intendedTarget, ThingDef postExplosionSpawnThingDef, float postExplosionSpawnChance,
            int postExplosionSpawnThingCount, object postExplosionGasType, bool applyDamageToExplosionCellsNeighbors,
            ThingDef preExplosionSpawnThingDef, float preExplosionSpawnChance, int preExplosionSpawnThingCount,
            float chanceToStartFire, bool damageFalloff, float? direction, List<Thing> ignoredThings,
            object affectedAngle, bool doVisualEffects, float propagationSpeed, float excludeRadius) =>
            map.explosions.Add((center, radius, damType, damAmount));
    }

    public class TickManager { public int TicksGame; }
    public class Selector { public Thing SingleSelectedThing; }

    public static class Find
    {
        public static TickManager TickManager = new();
        public static Selector Selector = new();
    }

    public enum LoadSaveMode { Inactive, Saving, LoadingVars }

    public static class Scribe
    {
        public static LoadSaveMode mode;
        public static Dictionary<string, object> store = new();
    }

    public static class Scribe_Values
    {
        public static void Look<T>(ref T value, string label, T defaultValue = default)
        {
            // Values go to one dictionary keyed by label alone and shared by every object that is
            // saved, rather than to a save file.
            if (Scribe.mode == LoadSaveMode.Saving) Scribe.store[label] = value;
            else if (Scribe.mode == LoadSaveMode.LoadingVars)
                value = Scribe.store.TryGetValue(label, out object saved) ? (T)saved : defaultValue;
        }
    }
}

namespace RimWorld
{
    using Verse;

    public enum ShieldState { Active, Resetting, Disabled }
    public enum QualityCategory { Normal }

    public class Apparel : ThingWithComps
    {
        public Pawn Wearer;

        public override void Destroy(DestroyMode mode = DestroyMode.Vanish)
        {
            Wearer = null;
            base.Destroy(mode);
        }
    }

    public class Faction
    {
        public static Faction OfPlayer = new();
        public bool hostile;
        /// <summary>
        /// Hostility comes from two flags instead of the game's faction relations, and a faction is
        /// never hostile to itself.
        /// </summary>
        public bool HostileTo(Faction other) => other != this && (hostile || other.hostile);
    }

    public static class ModsConfig { public static bool BiotechActive; }

    public static class RestUtility
    {
        public static bool IsCharging(Pawn pawn) => false;
        public static bool IsSelfShutdown(Pawn pawn) => false;
    }

    public static class ForbidUtility
    {
        public static bool IsForbidden(this IntVec3 c, Pawn pawn) => !c.InAllowedArea(pawn);
    }

    public static class ThingDefOf { public static ThingDef Filth_FireFoam = new() { defName = "Filth_FireFoam" }; }

    public static class HediffDefOf
    {
        public static HediffDef MissingBodyPart = new() { defName = "MissingBodyPart" };
    }

    public static class BodyPartTagDefOf
    {
        public static BodyPartTagDef BreathingPathway = new() { defName = "BreathingPathway" };
        public static BodyPartTagDef EatingPathway = new() { defName = "EatingPathway" };
        public static BodyPartTagDef TalkingPathway = new() { defName = "TalkingPathway" };
    }
}
