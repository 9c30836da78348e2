using System;
using System.Globalization;
using UnityEngine;

// The players' part in the example: the players' own script is not among the game's scripts, so
// this receives the Damage that a monster's bite sends a player and shows it as it comes.
public class Player_Hits : MonoBehaviour
{
	public virtual void Damage(int damage)
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:F2} s] {1} takes {2}", Time.time, name, damage));
	}
}
