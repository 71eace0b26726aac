/*
 * Holds a name and a count, both private.
 */
using UnityEngine;

public class Present
{
	private string name;
	private int count;
}
