/*
 * Serializable integer position, rotation and scale per axis, scales defaulting to 10000, with a
 * factor and display flag.
 */
using System;
using UnityEngine;

[Serializable]
public class EnvMoveData
{
    public int posx;
    public int posy;
    public int posz;
    public int rotx;
    public int roty;
    public int rotz;
    public int scalex = 10000;
    public int scaley = 10000;
    public int scalez = 10000;

    [SerializeField]
    public int factor = 100;

    public bool display = true;
}
