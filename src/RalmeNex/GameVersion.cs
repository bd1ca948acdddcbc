using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif

namespace RalmeNex
{
	public class GameVersion : ScriptableObject
	{
		const string gameVersionAssetName = "GameVersion";
		const string gameVersionPath = "Resources";
		const string gameVersionAssetExtension = ".asset";

		static GameVersion instance;

	    static GameVersion Instance
	    {
	        get 
	        {
	            if (instance == null) 
	            {
	                instance = Resources.Load (gameVersionAssetName) as GameVersion;
	              #if UNITY_EDITOR
	                if (instance == null) 
					{
						instance = ScriptableObject.CreateInstance<GameVersion> ();
						AssetDatabase.CreateAsset (instance, "Assets/" + gameVersionPath + "/" + gameVersionAssetName + gameVersionAssetExtension);
					}
	              #endif
	            }
	            return instance;
	        }
	    }
        public static int Major { get { return Instance.major; } }
		public static int Minor { get { return Instance.minor; } }
		public static int Build { get { return Instance.build; } }
		public static int Revision { get { return Instance.revision; } }

		public static string FullText
		{
			get{ return "Version: " + Major + "." + Minor + "." + Build + " Build: " + Revision;}
		}

		public static string BundleVersion
		{
			get{ return Major + "." + Minor + "." + Build;}
		}

        #region Fields

        public int major;
		public int minor;
		public int build;
		public int revision;

        #endregion
    }
}
