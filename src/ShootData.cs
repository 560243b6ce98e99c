/*
 * Describes a shot by spawn id, a Unity Vector3 direction and an integer type.
 */
using UnityEngine;

public struct ShootData
{
    public int spawn;
    public Vector3 direction;
    public int type;

    public ShootData(int spawn, Vector3 direction, int type)
    {
        this.spawn = spawn;
        this.direction = direction;
        this.type = type;
    }
}
