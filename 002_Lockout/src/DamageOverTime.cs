/*
 * Applies 0.125 bullet damage to its attached enemy about once per second, and removes itself as
 * soon as that enemy is no longer alive.
 */
using System;
using UnityEngine;

namespace Lockout
{
	public class DamageOverTime : MonoBehaviour
	{
		public Enemies.EnemyAgent enemy;
		private float time;

		public DamageOverTime(IntPtr value) : base(value)
		{
		}

		public void Update()
		{
			if (enemy != null)
			{
				if (!enemy.Alive)
				{
					DestroyImmediate(this);
				}
				else
				{
					// The time field starts at zero, so the first hit lands once the clock passes
					// one second.
					if (Clock.Time > (time + 1))
					{
						time = Clock.Time;
						enemy.Damage.BulletDamage(0.125f, null, enemy.Position, Vector3.zero, Vector3.zero, false, 0, 0f, 0f);
					}
				}
			}
		}
	}
}
