/*
 * Serializable snapshot of the debug switches kept by DebugDataAccess. Its defaults, spawnEnemies
 * true and timeScale 1, apply only to newly created instances.
 */
using System;

[Serializable]
public class DebugSettingsData
{
    public bool debugOn;
    public bool showFPS;
    public bool infiniteHealth;
    public bool infiniteFuel;
    public bool infiniteOxygen;
    public bool indestructibleVehicles;
    public bool visibleEnemyHealth;
    public bool invincibleEnemies;
    public bool enemyIgnore;
    public bool spawnEnemies = true;
    public float timeScale = 1;
}
