// Plays the engine's part: creates the TrackBuilder component, sends it Awake as Unity would,
// and prints the piece types it registered.
using System;
using System.Linq;
using System.Reflection;

class Program
{
    static void Main()
    {
        var builder = new TrackBuilder();
        typeof(TrackBuilder).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, null);
        foreach (TrackPieceTypeDefinition def in TrackBuilder.PieceTypes.Values)
        {
            string variations = string.Join(", ", def.Variations.Select(v => v.Key + " " + v.Value));
            Console.WriteLine(def.TrackType + " set " + def.EnvironmentSet + ": " + variations);
        }
    }
}
