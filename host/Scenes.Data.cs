// The Data scene (loaded additively): the data managers and their tables.
using UnityEngine;

public static partial class Scenes
{
	static void Data() { }
}
