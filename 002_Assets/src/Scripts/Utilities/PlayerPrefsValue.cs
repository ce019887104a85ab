using UnityEngine;

using Melrera;

namespace Melrera
{
	/// <summary>
	/// Wrapper around PlayerPrefs, allows for easier control over default values etc.
	/// </summary>
	public abstract class PlayerPrefsValue<T>
	{
		/// <summary>
		/// Names the stored entry. defaultValue is returned while the key is absent.
		/// </summary>
		public string keyname = string.Empty;
		public T defaultValue = default(T);

		/// <summary>
		/// The value of the player prefs.
		/// </summary>
		public abstract T Value
		{
			// Every get reads PlayerPrefs and every set writes it. No value is cached here.
			get;
			set;
		}
	}

	/// <summary>
	/// A <see cref="PlayerPrefsValue"/> wrapper around an int.
	/// </summary>
	[System.Serializable]
	public class PlayerPrefsInt : PlayerPrefsValue<int>
	{
		/// <summary>
		/// Concrete non-generic subclasses are what Unity can show and serialise as fields.
		/// </summary>
		public override int Value
		{
			get
			{
				return PlayerPrefs.GetInt(keyname, defaultValue);
			}
			set
			{
				// Written to PlayerPrefs. It reaches disk on PlayerPrefs.Save or when the
				// application quits.
				PlayerPrefs.SetInt(keyname, value);
			}
		}
	}
	/// <summary>
	/// A <see cref="PlayerPrefsValue"/> wrapper around a string.
	/// </summary>
	[System.Serializable]
	public class PlayerPrefsString : PlayerPrefsValue<string>
	{
		public override string Value
		{
			get
			{
				return PlayerPrefs.GetString(keyname, defaultValue);
			}
			set
			{
				PlayerPrefs.SetString(keyname, value);
			}
		}
	}
	/// <summary>
	/// A <see cref="PlayerPrefsValue"/> wrapper around a float.
	/// </summary>
	[System.Serializable]
	public class PlayerPrefsFloat : PlayerPrefsValue<float>
	{
		public override float Value
		{
			get
			{
				return PlayerPrefs.GetFloat(keyname, defaultValue);
			}
			set
			{
				PlayerPrefs.SetFloat(keyname, value);
			}
		}
	}
}
