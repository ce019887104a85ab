/*
 * Keeps three career save slots, loading each from its PlayerPrefsString in Awake and writing all
 * of them back as JSON on pause or quit. A slot tracks progress through the inspector's seasons,
 * each a list of tracks. New fills the first slot not marked valid, and CompleteRace advances race
 * and season and then loads the next scene. SetupLeaderboard rebuilds a slot's standings when the
 * slot is created and when a season ends.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Melrera;

[AddComponentMenu("Racer/Career/Career Manager")]
public class CareerManager : MonoBehaviour
{
	[System.Serializable]
	public class Profile
	{
		[System.Serializable]
		public class NameAndPoints
		{
			public string name = string.Empty;
			public int points;
		}
		
		[System.Serializable]
		public class SeasonRecords
		{
			public int[] positions;
		}
		
		public bool valid;
		public string name = string.Empty;
		public int season;
		public int race;
		/// <summary>
		/// After SetupLeaderboard this holds the season's AI drivers in shuffled order, then the
		/// player's name last.
		/// </summary>
		public List<NameAndPoints> points = new List<NameAndPoints>();
		/// <summary>
		/// One entry per season, each holding a finishing position per track; New fills them with
		/// -1.
		/// </summary>
		public List<SeasonRecords> records = new List<SeasonRecords>();
		public int lastSeason = -1;
		
		/// <summary>
		/// Keys missing from the JSON keep the field defaults, so a missing "valid" leaves the slot
		/// unused. Each points element must decode to a Hashtable and each records element to an
		/// ArrayList of numbers.
		/// </summary>
		public static Profile FromJSON(string json)
		{
			Profile profile = new Profile();
			Hashtable hash = MiniJSON.JsonDecode(json) as Hashtable;
			profile.valid = hash.Contains("valid") && (bool)hash["valid"];
			profile.name = hash.Contains("name") ? hash["name"] as string : profile.name;
			profile.season = hash.Contains("season") ? System.Convert.ToInt32(hash["season"]) : profile.season;
			profile.race = hash.Contains("race") ? System.Convert.ToInt32(hash["race"]) : profile.race;
			ArrayList points = hash.Contains("points") ? hash["points"] as ArrayList : null;
			if(points != null)
			{
				foreach(Hashtable point in points)
				{
					NameAndPoints pair = new NameAndPoints();
					pair.name = point["name"] as string;
					pair.points = System.Convert.ToInt32(point["points"]);
					profile.points.Add(pair);
				}
			}
			
			ArrayList records = hash.Contains("records") ? hash["records"] as ArrayList : null;
			if(records != null)
			{
				foreach(ArrayList record in records)
				{
					SeasonRecords r = new SeasonRecords();
					r.positions = new int[record.Count];
					for(int i = 0; i < record.Count; ++i)
					{
						r.positions[i] = System.Convert.ToInt32(record[i]);
					}
					
					profile.records.Add(r);
				}
			}
			
			return profile;
		}
		
		public string ToJSON()
		{
			Hashtable hash = new Hashtable();
			hash.Add("valid", valid);
			hash.Add("name", name);
			hash.Add("season", season);
			hash.Add("race", race);
			ArrayList points = new ArrayList();
			foreach(NameAndPoints pair in this.points)
			{
				Hashtable p = new Hashtable();
				p.Add("name", pair.name);
				p.Add("points", pair.points);
				points.Add(p);
			}
			
			hash.Add("points", points);
			
			ArrayList seasons = new ArrayList();
			foreach(SeasonRecords record in records)
			{
				ArrayList list = new ArrayList();
				foreach(int position in record.positions)
				{
					list.Add(position);
				}
				
				seasons.Add(list);
			}
			
			hash.Add("records", seasons);
			
			return MiniJSON.JsonEncode(hash);
		}
	}
	
	[System.Serializable]
	public class SeasonData
	{
		public int car;
		public int[] tracks;
		public int ai = 3;
		public float difficulty;
		/// <summary>
		/// Compared with the player's index in the points list at season end: with 3, indices 0 to
		/// 2 advance.
		/// </summary>
		public int positionToAdvance = 3;
	}
	
	public SeasonData[] seasons;
	public int[] pointsForPosition;
	public string[] trophyScreens;
	
	/// <summary>
	/// Needs at least as many entries as profiles, since loading, saving, New and Erase index both
	/// arrays together.
	/// </summary>
	public PlayerPrefsString[] profileStorage = new PlayerPrefsString[3];
	
	[SerializeField]
	private Profile[] profiles = new Profile[3];
	
	/// <summary>
	/// Stays -1 until another script picks a slot; the race scenes index profiles with it.
	/// </summary>
	private int activeProfile = -1;
	
	private static CareerManager instance = null;
	public static CareerManager Instance { get { return instance; } }
	public int NextFreeSlot
	{
		get 
		{
			for(int i = 0; i < profiles.Length; ++i)
			{
				if(!Valid(i))
					return i;
			}
			return -1;
		}	
	}
	
	public Profile this[int i]
	{
		get 
		{
			return profiles[i];
		}
		set
		{
			profiles[i] = value;
		}
	}
	
	public int ActiveProfile
	{
		get
		{
			return activeProfile;
		}
		set
		{
			activeProfile = value;	
		}
	}

	public bool HasValidProfile
	{
		get
		{
			bool valid = false;
			foreach(Profile p in profiles)
				valid |= p.valid;
			
			return valid;
		}
	}
	
	public void Awake()
	{
		// Set before the profiles load; a second manager would replace it.
		instance = this;
		for(int i = 0; i < profiles.Length; ++i)
		{
			profiles[i] = Profile.FromJSON(profileStorage[i].Value);
		}
	}
	
	public bool Valid(int index)
	{
		return profiles[index].valid;
	}
	
	/// <summary>
	/// Resets the slot from its storage default; the stored copy changes only on the next Save.
	/// </summary>
	public void Erase(int index)
	{
		if(Valid(index))
			profiles[index] = Profile.FromJSON(profileStorage[index].defaultValue);
	}
	
	/// <summary>
	/// Returns the slot used, or -1 when all slots are valid. A season of three tracks gets the
	/// record [-1, -1, -1], meaning no race placed yet.
	/// </summary>
	public int New(string name)
	{
		int free = NextFreeSlot;
		if(free == -1)
			return -1;
		profiles[free] = Profile.FromJSON(profileStorage[free].defaultValue);
		profiles[free].valid = true;
		profiles[free].name = name;
		profiles[free].records = new List<Profile.SeasonRecords>();
		for(int i = 0; i < seasons.Length; ++i)
		{
			Profile.SeasonRecords records = new Profile.SeasonRecords();
			records.positions = new int[seasons[i].tracks.Length];
			for(int j = 0; j < records.positions.Length; ++j)
			{
				records.positions[j] = -1;
			}
			
			profiles[free].records.Add(records);
		}
		
		// Must follow the name assignment, since the player joins the leaderboard under
		// profile.name.
		SetupLeaderboard(profiles[free]);
		
		return free;
	}
	
	public SeasonData Season(Profile profile)
	{
		return seasons[profile.season];
	}
	
	public void CompleteRace(Profile profile)
	{
		SeasonData seasonData = Season(profile);
		
		// race counts completed races; when it reaches the season's track count, the season ends.
		profile.race ++;
		if(profile.race < seasonData.tracks.Length)
		{
			// Same season load scene
			Debug.Log ("SAME SEASON");
			LoadingScreen.Instance.LoadScene("career_lobby");
		}
		else
		{
			// FindIndex gives the player's index in the stored points list, or -1 if the name is
			// absent.
			int position = profile.points.FindIndex((Profile.NameAndPoints pair) => { return pair.name == profile.name; } );
			profile.race = 0;
			// End of season
			
			if(position < seasonData.positionToAdvance)
			{
				// advance season
				profile.lastSeason = profile.season;
				// Capped at the last season: with four seasons, finishing season 3 leaves season
				// at 3.
				profile.season = Mathf.Min(profile.season + 1, seasons.Length - 1);
				SetupLeaderboard(profile);
				// Clamped, so position 5 with three screens loads trophyScreens[2].
				LoadingScreen.Instance.LoadScene(trophyScreens[Mathf.Clamp(position, 0, trophyScreens.Length - 1)]);
			}
			else
			{
				// A failed season keeps its number but starts a fresh leaderboard with newly drawn
				// opponents.
				SetupLeaderboard(profile);
				LoadingScreen.Instance.LoadScene(trophyScreens[trophyScreens.Length - 1]);
			}
			
			Debug.Log ("END OF SEASON");
		}
	}
	
	public void HideTrophyScreen(Profile profile)
	{
		bool done = profile.season == seasons.Length;
		if(done)
			LoadingScreen.Instance.LoadScene(trophyScreens[trophyScreens.Length - 1]);
		else
			LoadingScreen.Instance.LoadScene("career_lobby");
	}
	
	public void OnApplicationPause(bool paused) { if(paused) Save(); }
	public void OnApplicationQuit() { Save(); }
	
	private void Save()
	{
		Debug.Log("Saving");
		for(int i = 0; i < profiles.Length; ++i)
		{
			profileStorage[i].Value = profiles[i].ToJSON();
		}
	}
	
	/// <summary>
	/// Shuffles a copy of Director.Names Fisher–Yates style, swapping each index i from the end
	/// with a random j in 0..i; the int Random.Range excludes its upper bound, hence i + 1. The
	/// first season.ai names join with zero points, so ai must not exceed the name count. With ai 3
	/// the list holds four entries, with the player last.
	/// </summary>
	private void SetupLeaderboard(Profile profile)
	{
		SeasonData season = Season (profile);
		profile.points.Clear();
		
		List<string> names = new List<string>(Director.Names);
		
		for(int i = names.Count - 1;i >  0; i--)
		{
			int j = Random.Range(0, i+1);
			Debug.Log("i = " + i + " : j = " + j);
			
			
			string temp = names[j];
			names[j] = names[i];
			names[i] = temp;
		}
		
		for(int i = 0; i < season.ai; ++i)
		{
			Profile.NameAndPoints pair = new Profile.NameAndPoints();	
			pair.name = names[i];
			pair.points = 0;
			profile.points.Add(pair);
		}
		
		Profile.NameAndPoints player = new Profile.NameAndPoints();	
		player.name = profile.name;
		player.points = 0;
		profile.points.Add(player);
	}
}
