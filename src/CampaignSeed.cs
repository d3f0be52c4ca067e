/*
 * Stores one random campaign seed and derives each level seed from it. It reseeds System.Random
 * with the campaign seed and discards level values first, so an equal seed and level give an equal
 * result.
 */
using System;

public static class CampaignSeed
{
    private static Random rand;
    private static int seed;
    private static readonly int maxSeed = Int32.MaxValue;

    public static bool hasCampaignSeed{
        get{ return CampaignDataAccess.CampaignSeed > 0 ? true : false; }
    }

    public static int Seed {
        get{ return seed; }
    }

    public static void ResetSeed()
    {
        CampaignDataAccess.CampaignSeed = 0;
    }

    public static void RetrieveSeed() {
        seed = CampaignDataAccess.CampaignSeed;
    }

    public static int GenerateCampaignSeed()
    {
        rand = new Random();
        seed = rand.Next(1, maxSeed);
        CampaignDataAccess.CampaignSeed = seed;
        return seed;
    }

    static void StimulateRandom(int times)
    {
        rand = new Random(seed);
        for (int i = 0; i < times; i++) {
            rand.Next();
        }
    }

    /// <summary>
    /// Reads the seed field, which only GenerateCampaignSeed or RetrieveSeed set, so call one of
    /// them first.
    /// </summary>
    public static int GetLevelSeed(int level, int maxSeed){
        StimulateRandom(level);
        return rand.Next(0, maxSeed);
    }
}
