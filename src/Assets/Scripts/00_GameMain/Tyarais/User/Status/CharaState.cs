using UnityEngine;
using ParamTable;

[System.Serializable]
public class Chara_State{

    public Chara_State()
    {
    }
}
