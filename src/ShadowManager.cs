/*
 * Singleton component exposing one shadow prefab reference set in the inspector.
 */
using Game2258;
using UnityEngine;

public class ShadowManager : InstanceManager<ShadowManager>
{
    public GameObject shadowPrefab;
}
