/*
 * Builds and holds the table of track piece definitions used for track building. On Awake the
 * component registers itself as SharedInstance and fills the static PieceTypes dictionary.
 * Built-in tunnel transition and balloon definitions go in first, each only when its setting
 * allows it. The current environment set's definitions are then loaded from a JSON text resource,
 * and a list indexed by piece type value is built for direct lookup. SaveFile writes the whole
 * dictionary back out in the same JSON shape that LoadFile reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class TrackBuilder : MonoBehaviour
{
 
    /// <summary>
    /// Environment set id given to both tunnel middle pieces in PopulateTunnelTransitionPieceTypes,
    /// instead of the current set id that the tunnel entrance gets.
    /// </summary>
    public const int TunnelTransitionEnvironmentSetId = 10;

	/// <summary>
	/// Uses the live EnvironmentSetManager when there is one. Otherwise it falls back to the
	/// player's saved set, which the "starting-envset" setting overrides; the saved value is only
	/// the default. For example, a saved value of 2 with no setting gives 2.
	/// </summary>
	public int CurrentEnvironmentSetId
	{
		get
		{
			if(EnvironmentSetManager.SharedInstance)
			{
				return EnvironmentSetManager.SharedInstance.CurrentEnvironmentSet.SetId; 
			}
			int envsetIndex = GameProfile.SharedInstance.Player.savedEnvSet;
			return Settings.GetInt("starting-envset", envsetIndex);
		}
	}
	
    /// <summary>
    /// Assigned in Awake, so the most recently awakened TrackBuilder wins.
    /// </summary>
    public static TrackBuilder SharedInstance;
    public TrackSegment DebugTrackSegment = null;

    /// <summary>
    /// Static and keyed by piece type, so each type can be registered only once per build. A second
    /// Add of the same type throws, whether it comes from a built-in definition or from a loaded
    /// file.
    /// </summary>
    public static Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> PieceTypes = null;

    //this is here so we can do direct lookups based on selected type before checking trigger
    //this needs to happen fast...
    List<TrackPieceTypeDefinition> pieceTypesLookupArray = null;

    /// <summary>
    /// Only reallocated in this file, to PieceTypes.Count empty slots, never filled here.
    /// </summary>
    TrackPieceTypeDefinition[] AvailablePieceTypes;
    
    public List<TrackPiece.PieceType> PieceHistory = new List<TrackPiece.PieceType>();
    public List<TrackPiece.PieceType> QueuedPiecesToAdd = new List<TrackPiece.PieceType>();
    
    //stats
    public int ActiveJunctions = 0;
    public int MaxActiveJunctions = 0;
    public int MaxJunctions = 1;
    
    private float TrackSegmentChance = 0f;
    public float MinDistanceBetweenTurns = 30.0f;
    public float MaxDistanceBetweenTurns = 60.0f;
    public float MinDistanceBetweenObstacles = 20.0f;
    public float MaxDistanceBetweenObstacles = 40.0f;
    public float MinDistanceAfterTurnForObstacle = 5;
    public float MinDistanceBetweenBalloons = 900;
    public float MinDistanceBetweenEnvSetJunctions = 900;
    public float DistanceToTurnSection = 1000f;
    public float DistanceToTurnSectionEnd = 100f;

    public bool AllowTurns = false;
   
    public bool AllowObstacles = false;
    public int MaxTrackPieceDifficulty;
    public float MinDistanceBetweenTrackPieces = 250.0f;
	public bool IsFastTurnSection;
	public int MaxBackToBackObstacles = 2;
    public bool AllowTurnAfterObstacle;
    public float DoubleObstaclePercent = 0.0f;

    protected static Notify notify = null;

    public float MaxZiplineForce = 2000.0f;
    public float ZiplinePerSegmentForce = 100.0f;
	
    /// <summary>
    /// Piece types are built in Awake, so they exist before any Start method in the scene runs.
    /// </summary>
    void Awake()
    {
        SharedInstance = this;
        notify = new Notify(GetType().Name);
        PopulatePieceTypes();
    }
	
    void PopulatePieceTypes()
    {

        if (PieceTypes != null)
        {
            PieceTypes = null;
        }
        // A fresh dictionary on each call, so calling again drops every earlier entry, including
        // entries loaded from a file.
        PieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();

        // Built-in definitions are added before the environment file is loaded. If the file also
        // defines one of these types, the Add in LoadFile throws.
        bool allowEnvTransition = Settings.GetBool("allow-environment-set-transition", true);
        if (allowEnvTransition)
        {
            PopulateTunnelTransitionPieceTypes();
        }

        bool allowBalloons = Settings.GetBool("balloon-enabled", true);
        if (allowBalloons)
        {
            PopulateBalloonPieceTypes();
        }
        // Uses whatever CurrentEnvironmentSetId returns at this moment, either the manager's set
        // or the saved or configured fallback.
        PopulateEnvironmentSetPieces(CurrentEnvironmentSetId);
        
        // Runs last, after every piece type has been registered.
        TrackSegment.PopulateSegmentDictionary();
    }

    public void PopulateEnvironmentSetPieces(int envset)
    {
        // Sets 1 to 4 each map to a resource code. Set 0 and any unknown id load nothing and keep
        // only the built-in pieces. A failed load only skips the log line and leaves the built-ins
        // in place.
        switch (envset)
        {
            case 0:
                break;
            case 1:
                if (LoadFile("ww"))
                    Debug.Log("ww Load success");
                break;
            case 2:
                if (LoadFile("df"))
                    Debug.Log("df Load success");
                break;
            case 3:
                if (LoadFile("ybr"))
                    Debug.Log("ybr Load success");
                break;
            case 4:
                if (LoadFile("ec"))
                    Debug.Log("ec Load success");
                break;
            default:
                break;
        }

        if (AvailablePieceTypes != null)
        {
            AvailablePieceTypes = null;
        }
        
        // Sized from the count after the file load, so it includes built-in and loaded definitions
        // alike.
        AvailablePieceTypes = new TrackPieceTypeDefinition[PieceTypes.Count];
        
        System.Array pieceEnumArray = System.Enum.GetValues(typeof(TrackPiece.PieceType));
        int numEnumValues = pieceEnumArray.Length;

        // One null slot per enum value, then each definition is stored at its type's integer
        // value, and types with no definition stay null. Every registered type's integer value
        // must be below the number of enum values, or the indexer throws. For example, with 5 enum
        // values the slots are 0 to 4, and a type whose value is 3 lands in slot 3.
        pieceTypesLookupArray = new List<TrackPieceTypeDefinition>(numEnumValues);
        for (int i = 0; i < numEnumValues; i++)
        {
            pieceTypesLookupArray.Add(null);
        }

        foreach (TrackPiece.PieceType key in PieceTypes.Keys)
        {
            pieceTypesLookupArray[(int)key] = PieceTypes[key];
        }
    }

    /// <summary>
    /// Resources.Load takes the path without its extension. Returns false if the asset is missing
    /// or its top-level JSON is not an object. Each value must be a string holding one definition,
    /// or the cast throws. The key is ignored and the definition's own TrackType is used instead.
    /// An exception partway through leaves the earlier entries already added.
    /// </summary>
    public static bool LoadFile(string code)
    {
        string resourcePath = "OZGameData/EnvironmentTrackPieceSet/" + code;
        TextAsset data = Resources.Load(resourcePath) as TextAsset;
        if (data == null )
        {
            return false;
        }
        
        var dic = MiniJSON.Json.Deserialize(data.text) as Dictionary<string, object>;
        if (dic == null)
        {
            return false;
        }
        foreach (var item in dic)
        {
            TrackPieceTypeDefinition def = new TrackPieceTypeDefinition();
            def.SetDataFromDictionary((string)item.Value);
            PieceTypes.Add(def.TrackType, def);
        }
        return true;

    }

    /// <summary>
    /// The counterpart of LoadFile: it writes to the project's Resources folder with a .txt
    /// extension. Keys are the enum names, and each value is the definition's ToJson string, nested
    /// inside the outer JSON object. Every entry in PieceTypes is written, built-in ones included.
    /// </summary>
    public static bool SaveFile(string code)
    {
        string path = Application.dataPath + "/Resources/OZGameData/EnvironmentTrackPieceSet/" + code + ".txt";
        var dic = new Dictionary<string,object>();
        foreach (var entry in PieceTypes)
        {
            dic.Add(entry.Key.ToString(), entry.Value.ToJson());
        }
        string data = MiniJSON.Json.Serialize(dic);
        var saved = true;
        try
        {
            using (var sw = File.CreateText(path))
            {
                sw.WriteLine(data);
                sw.Close();
            }
        }
        catch (Exception ex)
        {
            // Any failure to create or write the file is swallowed, and the caller only sees
            // false.
            var args = new Dictionary<string, string>();
            args.Add("Exception", ex.ToString());
            saved = false;
        }
        return saved;
    }

    /// <summary>
    /// Replaces AvailablePieceTypes with empty slots matching the current PieceTypes count. Unlike
    /// PopulateEnvironmentSetPieces, it leaves pieceTypesLookupArray as it was.
    /// </summary>
    public void FixupForTransitionExit()
    {
        if (AvailablePieceTypes != null)
        {
            AvailablePieceTypes = null;
        }
        AvailablePieceTypes = new TrackPieceTypeDefinition[PieceTypes.Count];
    }

    /// <summary>
    /// All four balloon definitions use Environment 9 and take the environment set that is current
    /// when they are populated. The entrance has zero selection odds and is kept out of regular
    /// rotation. The exit is preceded by two short straights and followed by a fall. The straight
    /// piece is followed by a fall after a junction, or by a short straight as the alternate.
    /// </summary>
    void PopulateBalloonPieceTypes()
    {
        TrackPieceTypeDefinition def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPBalloonEntrance;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionStart;
        def.EnvironmentSet = CurrentEnvironmentSetId;
        def.Environment = 9;
        def.DifficultyLevel = 9;
        def.IsBalloon = true;
        def.SelectionOdds = 0f;
        def.AddVariation("oz_bc_entrance_a", 0.0f);
        def.AllowInRegularRotation = false;
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPBalloonExit;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionEnd;
        def.EnvironmentSet = CurrentEnvironmentSetId;
        def.Environment = 9;
        def.DifficultyLevel = 0;
        def.PostPieces.Add(TrackPiece.PieceType.kTPBalloonFall);
        def.IsBalloon = true;
        def.AddVariation("oz_bc_exit_a", 0.0f);
        def.PrePieces.Add(TrackPiece.PieceType.kTPBalloonStraightShort);
        def.PrePieces.Add(TrackPiece.PieceType.kTPBalloonStraightShort);
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPBalloonStraight;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        def.AlternateAfterJunctionPiece = TrackPiece.PieceType.kTPBalloonStraightShort;
        def.AfterJunctionPiece = TrackPiece.PieceType.kTPBalloonFall;
        def.IsCloudsJunction = true;
        def.EnvironmentSet = CurrentEnvironmentSetId;
        def.Environment = 9;
        def.DifficultyLevel = 0;
        def.IsBalloon = true;
        def.AddVariation("oz_bc_balloon_straight_a", 0);
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPBalloonStraightShort;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        def.IsCloudsJunction = false;
        def.EnvironmentSet = CurrentEnvironmentSetId;
        def.Environment = 9;
        def.DifficultyLevel = 0;
        def.IsBalloon = true;
        def.AddVariation("oz_bc_balloon_straight_short_a", 0);
        PieceTypes.Add(def.TrackType, def);
    }

    /// <summary>
    /// The entrance carries the current set id, is preceded by the before-entrance piece and is
    /// followed by three tunnel middle pieces. The exit has set id -1, is kept out of regular
    /// rotation and is followed by the after-exit piece and two flat intro straights. The
    /// entrance's post pieces never list the second middle variant.
    /// </summary>
    void PopulateTunnelTransitionPieceTypes()
    {
        TrackPieceTypeDefinition def = new TrackPieceTypeDefinition();
        
        def.TrackType = TrackPiece.PieceType.kTPTransitionTunnelEntrance;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentSetTransitionStart;
        def.EnvironmentSet = CurrentEnvironmentSetId;
        def.Environment = 0;
        def.DifficultyLevel = 0;
        def.IsTransitionTunnel = true;
        def.AddVariation("oz_tt_entrance_a", 0);
        def.PrePieces.Add(TrackPiece.PieceType.kTPBeforeTunnelTransitionEntrance);
        def.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        def.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        def.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPTransitionTunnelExit;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentSetTransitionEnd;
        def.EnvironmentSet = -1;
        def.Environment = 0;
        def.DifficultyLevel = 0;
        def.IsTransitionTunnel = true;
        def.AllowInRegularRotation = false;
        def.AddVariation("oz_tt_exit_a", 0);
        def.PostPieces.Add(TrackPiece.PieceType.kTPAfterTunnelTransitionExit);
        def.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlatIntro);
        def.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlatIntro);
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPTransitionTunnelMiddle;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        def.EnvironmentSet = TrackBuilder.TunnelTransitionEnvironmentSetId;
        def.Environment = 0;
        def.DifficultyLevel = 0;
        def.IsTransitionTunnel = true;
        def.AddVariation("oz_tt_slightleft_down_a", 0);
        PieceTypes.Add(def.TrackType, def);

        def = new TrackPieceTypeDefinition();
        def.TrackType = TrackPiece.PieceType.kTPTransitionTunnelMiddle2;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        def.EnvironmentSet = TrackBuilder.TunnelTransitionEnvironmentSetId;
        def.Environment = 0;
        def.DifficultyLevel = 0;
        def.IsTransitionTunnel = true;
        def.AddVariation("oz_tt_slightright_up_a", 0);
        PieceTypes.Add(def.TrackType, def);

        
    }

    /// <summary>
    /// Adds one flat straight definition for environment set 1 with a single cliffs variation.
    /// </summary>
    void PopulateSimplifiedWWPieceTypes()
    {
        TrackPieceTypeDefinition def = new TrackPieceTypeDefinition();

        //straight
        def.TrackType = TrackPiece.PieceType.kTPStraightFlat;
        def.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        def.EnvironmentSet = 1;
        def.Environment = 0;
        def.DifficultyLevel = 0;
        def.AddVariation("oz_ww_cliffs_straight_a", 0);
        PieceTypes.Add(def.TrackType, def);
    }
}
