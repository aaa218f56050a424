/*
 * Empty component type marking wall prefabs; gates are walls that Map can open.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
}
