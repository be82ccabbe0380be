/*
 * An empty serializable class holding no fields, with only a parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class Chara_State{

    public Chara_State()
    {
    }
}
