/*
 * Serializable holder for a mouse sensitivity value, defaulting to 100.
 */
using UnityEngine;

[System.Serializable]
public class Settings
{
    public int sensitivity = 100;
}
