// A small replacement for the Simple Slavery collars mod, written from the Boom mod's calls: the three
// collar classes, and the shock and stasis that they give their wearer as hediffs.
using RimWorld;
using Verse;

namespace SimpleSlaveryCollars
{
    public class SlaveCollar_Explosive : Apparel { }

    public class SlaveCollar_Electric : Apparel
    {
        public static HediffDef Shock = new() { defName = "ElectricShock" };
        public void Zap() => Wearer.health.AddHediff(Shock, null, null);
    }

    public class SlaveCollar_Crypto : Apparel
    {
        public static HediffDef Stasis = new() { defName = "CryptoStasis" };
        public void CryptoStasis() => Wearer.health.AddHediff(Stasis, null, null);
    }
}
