/*
 * Describes one track piece type: its category, environment set, difficulty, selection odds,
 * flags, the pieces that go around it and its prefab variations. ToJson writes every field to JSON
 * with enum values as names, and SetDataFromDictionary reads that same text back, replacing each
 * field and list. TrackSegment builds a segment from PrePieces, then TrackType, then PostPieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TrackPieceTypeDefinition
{
    public TrackPiece.PieceType TrackType;
    public TrackPieceTypeCategory TrackCategory;
    public int EnvironmentSet;
    public int Environment;
    public int DifficultyLevel;
    /// <summary>
    /// A definition that is never given odds is weighted 1.
    /// </summary>
    public float SelectionOdds = 1f;
    public bool AllowInRegularRotation = true;
    public bool IsBalloon;
    public bool IsTransitionTunnel;
    public bool IsCloudsJunction;
    public TrackPiece.PieceType AfterJunctionPiece;
    public TrackPiece.PieceType AlternateAfterJunctionPiece;
    /// <summary>
    /// TrackSegment places PrePieces before TrackType and PostPieces after it, keeping each list's
    /// order.
    /// </summary>
    public List<TrackPiece.PieceType> PrePieces = new List<TrackPiece.PieceType>();
    public List<TrackPiece.PieceType> PostPieces = new List<TrackPiece.PieceType>();

    // Prefab name to the frequency it is picked with.
    public Dictionary<string, float> Variations = new Dictionary<string, float>();

    public void AddVariation(string prefabName, float frequency)
    {
        // Dictionary.Add throws ArgumentException on a prefab name already present, so each name
        // can be added only once.
        Variations.Add(prefabName, frequency);
    }

    // Enum values are written by name.
    public string ToJson()
    {
        // The keys written here are the keys SetDataFromDictionary looks up, so a key renamed in
        // one place must be renamed in the other.
        var dic = new Dictionary<string, object>();
        dic.Add("TrackType", TrackType.ToString());
        dic.Add("TrackCategory", TrackCategory.ToString());
        dic.Add("EnvironmentSet", EnvironmentSet);
        dic.Add("Environment", Environment);
        dic.Add("DifficultyLevel", DifficultyLevel);
        dic.Add("SelectionOdds", SelectionOdds);
        dic.Add("AllowInRegularRotation", AllowInRegularRotation);
        dic.Add("IsBalloon", IsBalloon);
        dic.Add("IsTransitionTunnel", IsTransitionTunnel);
        dic.Add("IsCloudsJunction", IsCloudsJunction);
        dic.Add("AfterJunctionPiece", AfterJunctionPiece.ToString());
        dic.Add("AlternateAfterJunctionPiece", AlternateAfterJunctionPiece.ToString());
        dic.Add("PrePieces", PrePieces.Select(p => p.ToString()).ToList());
        dic.Add("PostPieces", PostPieces.Select(p => p.ToString()).ToList());
        dic.Add("Variations", Variations);
        return MiniJSON.Json.Serialize(dic);
    }

    // Reads the text that ToJson writes.
    public void SetDataFromDictionary(string json)
    {
        // A missing key makes the indexer throw KeyNotFoundException, and a null result from
        // Deserialize makes it throw NullReferenceException.
        var dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
        TrackType = PieceTypeOf(dic["TrackType"]);
        TrackCategory = Enum.Parse<TrackPieceTypeCategory>((string)dic["TrackCategory"]);
        // Numbers come back boxed as long or double, so they go through Convert: a written 3 comes
        // back as long 3 and gives 3.
        EnvironmentSet = Convert.ToInt32(dic["EnvironmentSet"]);
        Environment = Convert.ToInt32(dic["Environment"]);
        DifficultyLevel = Convert.ToInt32(dic["DifficultyLevel"]);
        // Odds of 1 are written as 1 and come back as long 1, which Convert.ToSingle turns into 1f
        // where an (float) unboxing cast would throw.
        SelectionOdds = Convert.ToSingle(dic["SelectionOdds"]);
        // JSON true and false come back as boxed bools, so a plain cast works here.
        AllowInRegularRotation = (bool)dic["AllowInRegularRotation"];
        IsBalloon = (bool)dic["IsBalloon"];
        IsTransitionTunnel = (bool)dic["IsTransitionTunnel"];
        IsCloudsJunction = (bool)dic["IsCloudsJunction"];
        AfterJunctionPiece = PieceTypeOf(dic["AfterJunctionPiece"]);
        AlternateAfterJunctionPiece = PieceTypeOf(dic["AlternateAfterJunctionPiece"]);
        // The lists are replaced, not added to, so pieces set before the call are dropped.
        PrePieces = ((List<object>)dic["PrePieces"]).Select(PieceTypeOf).ToList();
        PostPieces = ((List<object>)dic["PostPieces"]).Select(PieceTypeOf).ToList();
        // A frequency such as 0.5 comes back as a double and is narrowed to float.
        Variations = ((Dictionary<string, object>)dic["Variations"]).ToDictionary(v => v.Key, v => Convert.ToSingle(v.Value));
    }

    static TrackPiece.PieceType PieceTypeOf(object name)
    {
        // Enum.Parse is case-sensitive, throws ArgumentException for a name not in PieceType, and
        // also accepts a numeric string, so "3" gives kTPTransitionTunnelEntrance.
        return Enum.Parse<TrackPiece.PieceType>((string)name);
    }
}
