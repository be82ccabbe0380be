/*
 * Suction junk action whose constructor and per-object Update both have empty bodies.
 */
using UnityEngine;

public class Move_Suction : Junk_Action
{

    public Move_Suction()
    {

    }
    

    public override void Update( JunkObject cObj )
    {
    }
}
