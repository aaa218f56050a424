/*
 * A wall type that adds only an isDream flag.
 */
using UnityEngine;

public class Gate : Wall {
	public bool isDream;
}
