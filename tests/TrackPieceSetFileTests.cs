/*
 * Checks loading, saving and per-set population of piece set files against a woken TrackBuilder.
 * Most tests wake with noGroupsNoSet, which leaves PieceTypes empty, so only what the call under
 * test adds is counted. Field reads private instance fields of the builder by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The piece set file calls, run against a woken TrackBuilder.
public partial class TrackBuilderTests
{
    /// <summary>
    /// Switches off both piece groups and starts at set 0; the first test shows this registers
    /// nothing.
    /// </summary>
    const string noGroupsNoSet = "{\"allow-environment-set-transition\": false, \"balloon-enabled\": false, \"starting-envset\": 0}";
    static readonly string setFolder = Application.dataPath + "/Resources/OZGameData/EnvironmentTrackPieceSet/";

    static T Field<T>(TrackBuilder builder, string name)
    {
        // GetField gives null for a name that is not a private instance field, and GetValue on
        // that throws NullReferenceException.
        return (T)typeof(TrackBuilder).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(builder);
    }

    [Fact]
    public void PopulateEnvironmentSetPiecesAddsTheSetAndRebuildsTheLookup()
    {
        TrackBuilder builder = Wake(noGroupsNoSet);
        // Set 7 is expected to add nothing, while set 3 adds two definitions that carry
        // EnvironmentSet 3, kTPStraightFlat among them.
        builder.PopulateEnvironmentSetPieces(7);
        Assert.Empty(TrackBuilder.PieceTypes);

        builder.PopulateEnvironmentSetPieces(3);
        TrackPieceTypeDefinition straight = TrackBuilder.PieceTypes[TrackPiece.PieceType.kTPStraightFlat];
        Assert.Equal(3, straight.EnvironmentSet);
        Assert.Equal(2, TrackBuilder.PieceTypes.Count);
        // kTPStraightFlat is 0, so slot 0 of the lookup list must hold the same definition object,
        // not a copy.
        Assert.Same(straight, Field<List<TrackPieceTypeDefinition>>(builder, "pieceTypesLookupArray")[(int)TrackPiece.PieceType.kTPStraightFlat]);
    }

    [Fact]
    public void LoadFileAddsAFileThatIsThereAndRefusesTheRest()
    {
        Wake(noGroupsNoSet);
        // A name is looked up as setFolder plus the name plus .txt, as the array file below shows.
        Assert.True(TrackBuilder.LoadFile("ec"));
        Assert.Equal(2, TrackBuilder.PieceTypes.Count);

        Assert.False(TrackBuilder.LoadFile("missing"));
        // A file holding a JSON array rather than an object gives false instead of throwing.
        File.WriteAllText(setFolder + "array.txt", "[\"ec\"]");
        try
        {
            Assert.False(TrackBuilder.LoadFile("array"));
        }
        finally
        {
            File.Delete(setFolder + "array.txt");
        }
        // Loading the same file again throws ArgumentException instead of returning false.
        Assert.Throws<ArgumentException>(() => TrackBuilder.LoadFile("ec"));
    }

    [Fact]
    public void SaveFileWritesWhatLoadFileGivesBack()
    {
        Wake();
        // A copy is kept, because the next wake leaves PieceTypes empty before the load.
        var saved = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>(TrackBuilder.PieceTypes);
        try
        {
            Assert.True(TrackBuilder.SaveFile("saved"));
            Wake(noGroupsNoSet);
            Assert.True(TrackBuilder.LoadFile("saved"));
            // With strict set, every member of every definition must survive the save and load
            // unchanged.
            Assert.Equivalent(saved, TrackBuilder.PieceTypes, strict: true);
        }
        finally
        {
            File.Delete(setFolder + "saved.txt");
        }
        // A path into a folder that does not exist gives false rather than an exception.
        Assert.False(TrackBuilder.SaveFile("no-such-folder/saved"));
    }

    [Fact]
    public void FixupForTransitionExitSizesToTheCurrentPieceCount()
    {
        TrackBuilder builder = Wake();
        TrackBuilder.PieceTypes.Add(TrackPiece.PieceType.kTPBalloonFall, new TrackPieceTypeDefinition());
        // The expected 11 counts the kTPBalloonFall definition added just before, so the array is
        // sized from PieceTypes as it stands when the call runs.
        builder.FixupForTransitionExit();
        Assert.Equal(11, Field<TrackPieceTypeDefinition[]>(builder, "AvailablePieceTypes").Length);
    }
}
