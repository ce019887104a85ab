using UnityEngine;

using Melrera;

namespace Melrera
{
	/// <summary>
	/// This script is a class that allows for easier raycasting with the
	/// chance of future extention. 
	/// </summary>
	public abstract class Raycaster : MonoBehaviour
	{
		/// <summary>
		/// Casts.
		/// </summary>
		public abstract bool Cast();
	}
}
