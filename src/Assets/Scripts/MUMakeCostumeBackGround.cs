/*
 * A canvas whose Start and Update hooks are both empty.
 */
using UnityEngine;


public class MUMakeCostumeBackGround : MUBaseCanvas
{

    void Start()
    {

    }

    void Update()
    {

    }

}
