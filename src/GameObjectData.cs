/*
 * Holds game tuning data as static members of one static class. There are three groups of float
 * constants, each adding to 1, and a set of GameObjectBlueprint and StoneData fields built by
 * field initializers. Each blueprint pairs a name string and a folder under Prefabs/ with numeric,
 * boolean, flag and faction arguments. NodeTypes values are combined with bitwise OR, so one
 * argument can admit several node kinds. The class has no methods, so other code reads the fields
 * directly; they are public and not readonly, so a caller can also replace one, and every later
 * reader sees the replacement.
 */
using System.Xml.Serialization;
using UnityEngine;

#region Custom Data Types
/// <summary>
/// Being static, the class cannot be instantiated, and every member is reached as
/// GameObjectData.member. C# runs the field initializers below once, in the order written, before
/// the first static field is read; reading a const does not trigger them.
/// </summary>
public static class GameObjectData
{
    #region Probabilities

    // BomsSlots
    // Crystal spikes
    // Gas Erruption
    // Rocket Engine
    // Electro Flail
    // Gravity Well
    // Climber
    // Pasive Plants
    // Active Plants
    // Reptilian Mib
    // Reptilian shield

    public const float defEmptyProb = 0.3f;
    /// <summary>
    /// The def group is defEmptyProb 0.3 plus the four below: 0.3+0.2+0.2+0.2+0.1 = 1.0, so raising
    /// one value without lowering another pushes the total above 1.
    /// </summary>
    public const float defSateliteProb = 0.2f;
    /// <summary>
    /// Equal to defSateliteProb and defGravityProb; together those three make up 0.6 of the def
    /// group's total.
    /// </summary>
    public const float defFlailProb = 0.2f;
    /// <summary>
    /// Last of the three 0.2 entries; swapping it with defActiveProb would leave the group total at
    /// 1.0.
    /// </summary>
    public const float defGravityProb = 0.2f;
    /// <summary>
    /// Smallest share in the def group: half of each 0.2 entry and a third of defEmptyProb.
    /// </summary>
    public const float defActiveProb = 0.1f;

    /// <summary>
    /// The pas group totals 0.25+0.7+0.05 = 1.0. Const values are copied into the code that reads
    /// them when it is built, so a change only reaches callers that are rebuilt.
    /// </summary>
    public const float pasEmptyProb = 0.25f;
    /// <summary>
    /// Dominant value of the pas group: 0.7 is 2.8 times pasEmptyProb and 14 times pasActiveProb.
    /// </summary>
    public const float pasPassiveProb = 0.7f;
    /// <summary>
    /// At 0.05, this is the smallest value in any of the three groups.
    /// </summary>
    public const float pasActiveProb = 0.05f;

    /// <summary>
    /// The act group totals 0.3+0.35+0.35 = 1.0, and its empty share equals defEmptyProb.
    /// </summary>
    public const float actEmptyProb = 0.3f;
    /// <summary>
    /// Equal to actActiveProb, so in this group neither value outweighs the other.
    /// </summary>
    public const float actPassiveProb = 0.35f;
    /// <summary>
    /// Seven times pasActiveProb and 3.5 times defActiveProb.
    /// </summary>
    public const float actActiveProb = 0.35f;

    #endregion

    #region Blueprints
    #region  Level Generation
    // Static Objects
    // BombSlot
    // Locked Bomb
    // Key
    // Crystal Spike
    // Gas Eruption
    // Rocket Nozzle
    // FLail Wheel
    // Gravity Well

    // Moving Objects
    // Climber
    // Parasite Plant
    // Reptillian Mib
    // Reptilian Shield
    // Grey Alien Cop
    // Flying Saucer

    // Static Enemies
    // Ring Cannon
    // Spark Cannon
    #endregion
    #region Background Generation
    #region Space Enemies
    // Calamari
    // ImplodingMine
    // ExplodingMine
    #endregion
    #endregion
    #region Item Generation
    // Plotnium

    // Item Boxes
    // Ox Charger
    // Health Pickup
    // Shield
    // Power Up
    // Time
    // Exploding Barrel
    // Hammer
    // Eight Dum ball
    // Cog
    // Dum ball
    // Hamburger
    // Rugby ball

    // Left over items
    // Stone 1
    // Stone 2
    // Stone 3
    #endregion
    #region Crashed Ship
    // Rocket
    // Rocket Capsule 
    #endregion

    public static GameObjectBlueprint bombSlot = new GameObjectBlueprint(
        "BombSlot",
        "Prefabs/BombSlots/",
        GameObjectTypes2.BOMBSLOT,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
        true,
        NodeTypes.FLOOR,
        NodeTypes.FLOOR,
        Factions.NATIVE,
        0,
        1
        );

    /// <summary>
    /// Differs from bombSlot only in its name, its fourth argument (2 instead of 1) and its
    /// fifteenth (2 instead of 1). The three locked slots are identical apart from their names.
    /// </summary>
    public static GameObjectBlueprint bombSlotLocked1 = new GameObjectBlueprint(
        "BombSlotLocked1",
        "Prefabs/BombSlots/",
        GameObjectTypes2.BOMBSLOT,
        2,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR,
        NodeTypes.FLOOR,
        Factions.NATIVE,
        0,
        2
        );

    /// <summary>
    /// Key spawners share the BombSlots folder with the slots but use GameObjectTypes2.KEYSPAWNER
    /// and wider node masks. The first mask admits FLOOR or SLOPE and the second adds CORNER and
    /// WALL, whereas the slots take FLOOR alone in both.
    /// </summary>
    public static GameObjectBlueprint KeySpawner1 = new GameObjectBlueprint(
        "KeySpawner1",
        "Prefabs/BombSlots/",
        GameObjectTypes2.KEYSPAWNER,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        Factions.NATIVE,
        0,
        1
        );

     /// <summary>
     /// Same arguments as bombSlotLocked1, so a tuning change to one locked slot must be repeated
     /// in the other two to keep them alike.
     /// </summary>
     public static GameObjectBlueprint bombSlotLocked2 = new GameObjectBlueprint(
        "BombSlotLocked2",
        "Prefabs/BombSlots/",
        GameObjectTypes2.BOMBSLOT,
        2,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR,
        NodeTypes.FLOOR,
        Factions.NATIVE,
        0,
        2
        );

    /// <summary>
    /// Same arguments as KeySpawner1 except the name. Numbered spawners and locked slots are
    /// declared in alternating pairs, 1 to 3.
    /// </summary>
    public static GameObjectBlueprint KeySpawner2 = new GameObjectBlueprint(
        "KeySpawner2",
        "Prefabs/BombSlots/",
        GameObjectTypes2.KEYSPAWNER,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        Factions.NATIVE,
        0,
        1
        );

     /// <summary>
     /// Third locked slot, again identical to the first two except for its name string.
     /// </summary>
     public static GameObjectBlueprint bombSlotLocked3 = new GameObjectBlueprint(
        "BombSlotLocked3",
        "Prefabs/BombSlots/",
        GameObjectTypes2.BOMBSLOT,
        2,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR,
        NodeTypes.FLOOR,
        Factions.NATIVE,
        0,
        2
        );

    /// <summary>
    /// Last key spawner. Like the other two, it passes 1 in both the fourth and fifteenth
    /// positions, where the locked slots pass 2.
    /// </summary>
    public static GameObjectBlueprint KeySpawner3 = new GameObjectBlueprint(
        "KeySpawner3",
        "Prefabs/BombSlots/",
        GameObjectTypes2.KEYSPAWNER,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        1,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        Factions.NATIVE,
        0,
        1
        );


    // Static Hazards
    public static GameObjectBlueprint crystalSpike = new GameObjectBlueprint(
        "CrystalSpike",
        "Prefabs/Hazards/",
        GameObjectTypes2.HAZARD,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.86f,
        0.8f,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// From the crystal spike onward, every blueprint passes fourteen arguments and leaves out the
    /// fifteenth value given to slots and spawners. Among the hazards, this seventh argument of
    /// 0.07 is the lowest, tied with rocketEngine; crystalSpike has 0.86.
    /// </summary>
    public static GameObjectBlueprint gasEruption = new GameObjectBlueprint(
        "GasEruption",
        "Prefabs/Hazards/",
        GameObjectTypes2.HAZARD,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.07f,
        0.8f,
        0.1f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Matches gasEruption except for the fourth argument (1 instead of 0) and the ninth (0.2
    /// instead of 0.1).
    /// </summary>
    public static GameObjectBlueprint rocketEngine = new GameObjectBlueprint(
        "RocketEngine",
        "Prefabs/Hazards/",
        GameObjectTypes2.HAZARD,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.07f,
        0.8f,
        0.2f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Passes 0 as the eighth argument, where crystalSpike, gasEruption and rocketEngine pass 0.8.
    /// Its ninth argument of 0.4 sits between rocketEngine's 0.2 and gravityWell's 0.6.
    /// </summary>
    public static GameObjectBlueprint electroFlail = new GameObjectBlueprint(
        "ElectroFlail",
        "Prefabs/Hazards/",
        GameObjectTypes2.HAZARD,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.66f,
        0,
        0.4f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// The only hazard that passes false for the boolean argument. Like electroFlail, it passes 0
    /// as the eighth argument.
    /// </summary>
    public static GameObjectBlueprint gravityWell = new GameObjectBlueprint(
        "GravityWell",
        "Prefabs/Hazards/",
        GameObjectTypes2.HAZARD,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.33f,
        0,
        0.6f,
         false,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    // Enemies
    public static GameObjectBlueprint climber = new GameObjectBlueprint(
        "Climber",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.7f,
        0.5f,
        0.05f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        1 //To destroy
        );

    /// <summary>
    /// Typed STATIC_ENEMY, unlike the DYNAMIC_ENEMY blueprints around it, and its first node mask
    /// is narrowed to FLOOR or SLOPE. Its last argument of 1.5 sits between the 1 of most enemies
    /// and the 2 of the cannons.
    /// </summary>
    public static GameObjectBlueprint parasitePlant = new GameObjectBlueprint(
        "ParasitePlant",
        "Prefabs/Enemies/",
        GameObjectTypes2.STATIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.3f,
        0.5f,
        0.5f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        1.5f //To destroy
        );

    /// <summary>
    /// First REPTILIAN-faction blueprint. Its first mask drops CEILING, while the second keeps all
    /// five node kinds.
    /// </summary>
    public static GameObjectBlueprint reptilianMib = new GameObjectBlueprint(
        "ReptilianMib",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.5f,
        0.5f,
        0.05f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.REPTILIAN,
        1 //To destroy
        );

    /// <summary>
    /// Same masks and faction as reptilianMib. Its ninth argument of 1.1 is the largest passed in
    /// that position, shared with rocketReptilian, sparkCannon, calamari, empMine and homingMine.
    /// </summary>
    public static GameObjectBlueprint reptilianShield = new GameObjectBlueprint(
        "ReptilianShield",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.3f,
        0.5f,
        1.1f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.REPTILIAN,
        1 // To destroy
        );

    /// <summary>
    /// Copies reptilianShield's arguments except for the name and the seventh argument (0.2 instead
    /// of 0.3).
    /// </summary>
    public static GameObjectBlueprint rocketReptilian = new GameObjectBlueprint(
        "RocketReptilian",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.2f,
        0.5f,
        1.1f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.REPTILIAN,
        1 //To destroy
        );

    /// <summary>
    /// First GRAY-faction blueprint. It passes false for the boolean and 0 as its last argument,
    /// where every other DYNAMIC_ENEMY blueprint passes 1.
    /// </summary>
    public static GameObjectBlueprint greyAlienCop = new GameObjectBlueprint(
        "GreyAlienCop",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.4f,
        0.5f,
        0.05f,
         false,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.GRAY,
        0  //To destroy
        );

    /// <summary>
    /// Also GRAY and also false for the boolean, but its last argument is 1, unlike greyAlienCop's
    /// 0.
    /// </summary>
    public static GameObjectBlueprint flyingSaucer = new GameObjectBlueprint(
        "FlyingSaucer",
        "Prefabs/Enemies/",
        GameObjectTypes2.DYNAMIC_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.3f,
        0.5f,
        0.3f,
         false,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.GRAY,
        1 //To destroy
        );


    /// <summary>
    /// Both cannons are STATIC_ENEMY, take the full five-kind mask in both positions, and pass 2 as
    /// the last argument, the largest value used there.
    /// </summary>
    public static GameObjectBlueprint ringCannon = new GameObjectBlueprint(
        "RingCannon",
        "Prefabs/Enemies/",
        GameObjectTypes2.STATIC_ENEMY,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.15f,
        0.5f,
        0.3f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.GRAY,
        2 //To destroy
        );

    /// <summary>
    /// Identical to ringCannon except for the name and the ninth argument (1.1 instead of 0.3).
    /// </summary>
    public static GameObjectBlueprint sparkCannon = new GameObjectBlueprint(
        "SparkCannon",
        "Prefabs/Enemies/",
        GameObjectTypes2.STATIC_ENEMY,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.15f,
        0.5f,
        1.1f,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.GRAY,
        2 //To destroy
        );

    /// <summary>
    /// Space enemies restrict both masks to NodeTypes.SPACE alone, so they share no node kind with
    /// any blueprint declared above them.
    /// </summary>
    public static GameObjectBlueprint calamari = new GameObjectBlueprint(
        "Calamari",
        "Prefabs/Enemies/",
        GameObjectTypes2.SPACE_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.8f,
        0.5f,
        1.1f,
         true,
        NodeTypes.SPACE,
        NodeTypes.SPACE,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Stored in a Mines subfolder rather than directly under Enemies. It differs from homingMine
    /// in its name, its eighth argument (0.15 vs 0.25) and its boolean (true vs false).
    /// </summary>
    public static GameObjectBlueprint empMine = new GameObjectBlueprint(
        "MineEmp",
        "Prefabs/Enemies/Mines/",
        GameObjectTypes2.SPACE_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.5f,
        0.15f,
        1.1f,
         true,
        NodeTypes.SPACE,
        NodeTypes.SPACE,
        Factions.NATIVE,
        0
        );


    /// <summary>
    /// The only SPACE blueprint that passes false for the boolean argument.
    /// </summary>
    public static GameObjectBlueprint homingMine = new GameObjectBlueprint(
        "MineHoming",
        "Prefabs/Enemies/Mines/",
        GameObjectTypes2.SPACE_ENEMY,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        0.5f,
        0.25f,
        1.1f,
         false,
        NodeTypes.SPACE,
        NodeTypes.SPACE,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Plotnium and the item boxes use GameObjectTypes2.ITEM and pass 0 for both the eighth and
    /// ninth arguments. Plotnium alone among them passes 0 as the fourth argument and accepts all
    /// five node kinds in its first mask.
    /// </summary>
    public static GameObjectBlueprint plotnium = new GameObjectBlueprint(
        "Plotnium",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Every item box passes 1 as the fourth argument and FLOOR or SLOPE as the first mask. They
    /// differ mainly in the seventh argument, where this box's 1 is the highest.
    /// </summary>
    public static GameObjectBlueprint itemboxOxCharger = new GameObjectBlueprint(
        "ItemBoxOxCharger",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Seventh argument of 0.5, half of itemboxOxCharger's.
    /// </summary>
    public static GameObjectBlueprint itemboxHealthPickup = new GameObjectBlueprint(
        "ItemBoxHealthPickup",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.5f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Shares 0.15 in the seventh position with itemboxPowerup.
    /// </summary>
    public static GameObjectBlueprint itemboxShield = new GameObjectBlueprint(
        "ItemBoxShield",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.15f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Same arguments as itemboxShield apart from the name.
    /// </summary>
    public static GameObjectBlueprint itemboxPowerup = new GameObjectBlueprint(
        "ItemBoxPowerup",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.15f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Its seventh argument of 0.2 is the third highest among item boxes, after OxCharger's 1 and
    /// HealthPickup's 0.5.
    /// </summary>
    public static GameObjectBlueprint itemboxTime = new GameObjectBlueprint(
        "ItemBoxTime",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.2f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// One of five item boxes passing 0.1 in the seventh position, along with 8Ball, Dumbell,
    /// Hamburger and RugbyBall.
    /// </summary>
    public static GameObjectBlueprint itemboxExpBarrel = new GameObjectBlueprint(
        "ItemBoxExplodingBarrel",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// At 0.01, the smallest non-zero seventh argument among item boxes and a hundredth of
    /// itemboxOxCharger's.
    /// </summary>
    public static GameObjectBlueprint itemboxHammer = new GameObjectBlueprint(
        "ItemBoxHammer",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.01f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Same arguments as itemboxExpBarrel apart from the name.
    /// </summary>
    public static GameObjectBlueprint itembox8Ball = new GameObjectBlueprint(
        "ItemBox8Ball",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// The only item box passing 0 as its seventh argument; every other argument matches the
    /// remaining boxes.
    /// </summary>
    public static GameObjectBlueprint itemboxCog = new GameObjectBlueprint(
        "ItemBoxCog",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Identical to itembox8Ball and itemboxHamburger apart from the name string.
    /// </summary>
    public static GameObjectBlueprint itemboxDumbell = new GameObjectBlueprint(
        "ItemBoxDumbell",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// The twelve item boxes' seventh arguments add up to
    /// 1+0.5+0.15+0.15+0.2+0.1+0.01+0.1+0+0.1+0.1+0.1 = 2.41. Unlike the three constant groups
    /// above, they do not total 1.
    /// </summary>
    public static GameObjectBlueprint itemboxHamburger = new GameObjectBlueprint(
        "ItemBoxHamburger",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Last item box; identical to itemboxHamburger except for the name.
    /// </summary>
    public static GameObjectBlueprint itemboxRugbyBall = new GameObjectBlueprint(
        "ItemBoxRugbyBall",
        "Prefabs/Items/",
        GameObjectTypes2.ITEM,
        1,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );


    /// <summary>
    /// Throwables use GameObjectTypes2.THROWABLE, with 0 as the fourth argument and 1 as the
    /// seventh. The three stones differ only in their names.
    /// </summary>
    public static GameObjectBlueprint throwableRock = new GameObjectBlueprint(
        "ThrowableStone",
        "Prefabs/Throwables/",
        GameObjectTypes2.THROWABLE,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Second stone, with the same arguments as throwableRock.
    /// </summary>
    public static GameObjectBlueprint throwableRock2 = new GameObjectBlueprint(
        "ThrowableStone2",
        "Prefabs/Throwables/",
        GameObjectTypes2.THROWABLE,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Third stone. Its name string is ThrowableStone3, while the field is throwableRock3.
    /// </summary>
    public static GameObjectBlueprint throwableRock3 = new GameObjectBlueprint(
        "ThrowableStone3",
        "Prefabs/Throwables/",
        GameObjectTypes2.THROWABLE,
        0,
        5,
        SpaceType.OBJECT_POSITION,
        1,
        0,
        0,
         true,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER | NodeTypes.WALL | NodeTypes.CEILING,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// Typed ITEM but stored in the Vehicles folder. Unlike the other items, it passes 2 as the
    /// fourth argument, 1 as the ninth and false for the boolean, and its second mask drops WALL
    /// and CEILING.
    /// </summary>
    public static GameObjectBlueprint rocketCapsule = new GameObjectBlueprint(
        "RocketCapsulePlatform",
        "Prefabs/Vehicles/",
        GameObjectTypes2.ITEM,
        2,
        5,
        SpaceType.OBJECT_POSITION,
        0.1f,
        0,
        1,
         false,
        NodeTypes.FLOOR | NodeTypes.SLOPE,
        NodeTypes.FLOOR | NodeTypes.SLOPE | NodeTypes.CORNER,
        Factions.NATIVE,
        0
        );

    /// <summary>
    /// StoneData takes a name, the StoneRing folder, a Vector2 and two numbers. All nine entries
    /// here pass Vector2.zero and 0, 0, so they differ only by name.
    /// </summary>
    public static StoneData orbitingRock = new StoneData(
        "OrbitingRock1",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
        0, 0);

    /// <summary>
    /// Same arguments as orbitingRock apart from the name string.
    /// </summary>
    public static StoneData orbitingRock2 = new StoneData(
        "OrbitingRock2",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0);

    /// <summary>
    /// Third orbiting rock; the three differ only in the trailing digit of the name.
    /// </summary>
    public static StoneData orbitingRock3 = new StoneData(
        "OrbitingRock3",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0);

    /// <summary>
    /// Shares the folder and the zero values with the orbiting rocks above.
    /// </summary>
    public static StoneData crystalRock = new StoneData(
        "CrystalRock",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
        0, 0
        );

    /// <summary>
    /// The field and name string both use the spelling Satelite, as does defSateliteProb.
    /// </summary>
    public static StoneData defenceSatelite = new StoneData(
        "DefenceSatelite",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0
        );

    /// <summary>
    /// The passive and active electrodes form a pair that differs only in name.
    /// </summary>
    public static StoneData electrodePassive = new StoneData(
        "ElectrodePassive",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0
        );

    /// <summary>
    /// Counterpart of electrodePassive, with the same folder and zero arguments.
    /// </summary>
    public static StoneData electrodeActive = new StoneData(
        "ElectrodeActive",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0
        );

    /// <summary>
    /// A StoneData entry in the StoneRing folder, separate from the electroFlail hazard blueprint
    /// in Prefabs/Hazards/.
    /// </summary>
    public static StoneData electroFlailRock = new StoneData(
        "ElectroFlailRock",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
         0, 0
        );


    /// <summary>
    /// Last entry. Like gravityWell's blueprint it has a gravity-well name, but it is a StoneData
    /// in the StoneRing folder with zero arguments.
    /// </summary>
    public static StoneData gravityWellOrbital = new StoneData(
        "GravityWellOrbital",
        "Prefabs/Level/StoneRing/",
        Vector2.zero,
        0, 0
        );

    #endregion
}
#endregion
