/*
 * Builds the first world's object plan from the player's worldDifficulty: fill and hazard ratios
 * rise linearly with it, counts of bomb slots, stones and Plotnium are rounded from it, and object
 * kinds are added once difficulty passes fixed thresholds. Random draws choose the locked bomb
 * slot, each stone's variant and some enemy and hazard values, so equal inputs can give different
 * plans.
 */
using UnityEngine;

public static class ObjectPlanCalculator {
    
    public static LevelObjectsPlanningData CalculateFirstWorld(PlayerData playerData, TerrainPlanningData terrainPlanningData) {
        LevelObjectsPlanningData retVal = new LevelObjectsPlanningData();
        retVal.generalFillRatio = 0.1f + 0.1f * playerData.worldDifficulty;
        retVal.hazardRatio = 0.02f + (0.1f) * playerData.worldDifficulty;
        retVal.hazardLength = 3f;
        retVal.hazardFillRatio = 0.5f;
        // At difficulty 0.4: bombSlots = 1 + round(1.6) = 3, stones = round(7) = 7, Plotnium = 2 +
        // round(1.6) = 4, generalFillRatio 0.14, hazardRatio 0.06. Mathf.Round sends .5 to the
        // even integer, so difficulty 0.5 gives round(7.5) = 8 stones.
        float bombSlots = 1 + Mathf.Round(4f * playerData.worldDifficulty);
        // With at least two slots, half the time one becomes a locked slot plus a key spawner and
        // is taken off the plain count.
        if (bombSlots >= 2 && Random.value <= 0.5f) {
            retVal.Add(new GameObjectPlanningData("BombSlotLocked1", 1f, 0f, GameObjectType.BOMBSLOT, true, 3));   
            retVal.Add(new GameObjectPlanningData("KeySpawner1", 1f, 0f, GameObjectType.BOMBSLOT));   
            bombSlots--;
        }
        retVal.Add(new GameObjectPlanningData("BombSlot", bombSlots, 0f, GameObjectType.BOMBSLOT, true, 3));
        float stones = Mathf.Round(5f + 5 * playerData.worldDifficulty);
        for (int i = 0; i < stones; i++) {
             // The integer Random.Range excludes its maximum, so each of the three stone variants
             // has a one-in-three chance.
             switch (Random.Range(0, 3)) {
                case 0:
                    retVal.Add(new GameObjectPlanningData("ThrowableStone", 1f, 0f, GameObjectType.THROWABLE));
                    break;
                case 1:
                    retVal.Add(new GameObjectPlanningData("ThrowableStone2", 1f, 0f, GameObjectType.THROWABLE));
                    break;
                case 2:
                    retVal.Add(new GameObjectPlanningData("ThrowableStone3", 1f, 0f, GameObjectType.THROWABLE));
                    break;
            }
        }
        retVal.Add(new GameObjectPlanningData("Plotnium", 2f + Mathf.Round(4f * playerData.worldDifficulty), 0.25f, GameObjectType.ITEM));

        //temp items
        if (bombSlots >= 2) {
            retVal.Add(new GameObjectPlanningData("ItemBoxOxCharger", 2f, 0.5f, GameObjectType.ITEM));
        }
        if (playerData.worldDifficulty > 0.1f) {
            retVal.Add(new GameObjectPlanningData("ItemBoxShield", 2f, 1f, GameObjectType.ITEM));
        }
        if (playerData.worldDifficulty > 0.2f) {
            retVal.Add(new GameObjectPlanningData("ItemBoxPowerup", 2f, 1f, GameObjectType.ITEM));
        }
        if (playerData.worldDifficulty > 0.3f) {
            retVal.Add(new GameObjectPlanningData("ItemBoxTime", 2f, 1f, GameObjectType.ITEM));
        }
        if (playerData.worldDifficulty > 0.4f) {
            retVal.Add(new GameObjectPlanningData("ItemBoxExplodingBarrel", 3f, 1f, GameObjectType.ITEM));
        }

        if (playerData.worldDifficulty >= 0.1f) {
            retVal.Add(new GameObjectPlanningData("ParasitePlant", 0, Random.Range(0.5f, 1f), GameObjectType.STATICENEMY, true, 1));
        }

        if (playerData.worldDifficulty >= 0.1f && playerData.worldDifficulty >= 0.1f) {
            retVal.Add(new GameObjectPlanningData("Climber", 0f, Random.Range(0.3f, 0.5f), GameObjectType.DYNAMICENEMY, false, 1));
        }
        if (playerData.worldDifficulty >= 0.2f) {
            retVal.Add(new GameObjectPlanningData("FlyingSaucer", 0f, Random.Range(0.3f, 0.5f), GameObjectType.DYNAMICENEMY, false, 1));
        }
        if (playerData.worldDifficulty >= 0.3f) {
            retVal.Add(new GameObjectPlanningData("ReptilianShield", 0f, Random.Range(0.3f, 0.5f), GameObjectType.DYNAMICENEMY, false, 1));
        }

        //hazards
        if (playerData.worldDifficulty >= 0.5f && playerData.worldDifficulty >= 0.4f) {
            retVal.Add(new GameObjectPlanningData("CrystalSpike", 0f, 1f, GameObjectType.HAZARD, true, 3));
        }
        if (playerData.worldDifficulty >= 0.15f) {
            // asteroidSize lowers this value: size 1 gives 0.3 + 0.6 = 0.9, size 1.5 gives 0.6.
            retVal.Add(new GameObjectPlanningData("GasEruption", 0f, 0.3f + 0.6f * (2- terrainPlanningData.asteroidSize), GameObjectType.HAZARD, true, 3));
        }
        if (playerData.worldDifficulty >= 0.3f) {
            retVal.Add(new GameObjectPlanningData("RocketEngine", 0f, 0.3f + 0.6f * (2 - terrainPlanningData.asteroidSize), GameObjectType.HAZARD, true, 3));
        }

        return retVal;
    }
}
