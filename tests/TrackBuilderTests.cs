/*
 * Wakes a TrackBuilder the way the engine does and checks which piece types and segments Awake
 * registers and where the current environment set id comes from. xUnit builds a new instance for
 * each test, so the constructor keeps the settings file as it is on disk, and Dispose writes it
 * back and clears the manager and the profile's saved set. Wake optionally overwrites the settings
 * first, so each test chooses its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The track builder, the settings file and the managers are shared static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public partial class TrackBuilderTests : IDisposable
{
    static readonly string settingsFile = Application.dataPath + "/Resources/settings.txt";
    /// <summary>
    /// Read when the instance is built, before any Wake in the test writes the file.
    /// </summary>
    readonly string shippedSettings = File.ReadAllText(settingsFile);

    public void Dispose()
    {
        File.WriteAllText(settingsFile, shippedSettings);
        // Without this, a manager woken by one test would still decide the set id in the next.
        EnvironmentSetManager.SharedInstance = null;
        GameProfile.SharedInstance.Player.savedEnvSet = 0;
    }

    // Sends Awake as the engine does, after writing the settings when they are given.
    public static TrackBuilder Wake(string settings = null)
    {
        if (settings != null)
        {
            // With no settings given, the file stays as the last Dispose restored it.
            File.WriteAllText(settingsFile, settings);
        }
        var builder = new TrackBuilder();
        // Awake is not public, so it is reached by reflection.
        typeof(TrackBuilder).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, null);
        return builder;
    }

    static readonly TrackPiece.PieceType[] tunnelPieces =
    {
        TrackPiece.PieceType.kTPTransitionTunnelEntrance, TrackPiece.PieceType.kTPTransitionTunnelExit,
        TrackPiece.PieceType.kTPTransitionTunnelMiddle, TrackPiece.PieceType.kTPTransitionTunnelMiddle2,
    };
    static readonly TrackPiece.PieceType[] balloonPieces =
    {
        TrackPiece.PieceType.kTPBalloonEntrance, TrackPiece.PieceType.kTPBalloonExit,
        TrackPiece.PieceType.kTPBalloonStraight, TrackPiece.PieceType.kTPBalloonStraightShort,
    };

    [Fact]
    public void AwakeRegistersTunnelAndBalloonPiecesAndTheirSegments()
    {
        Wake();
        // Assert.Subset checks that its second set lies inside the first, so every tunnel piece
        // must be among the registered keys.
        Assert.Subset(new HashSet<TrackPiece.PieceType>(TrackBuilder.PieceTypes.Keys), new HashSet<TrackPiece.PieceType>(tunnelPieces));
        Assert.Subset(new HashSet<TrackPiece.PieceType>(TrackBuilder.PieceTypes.Keys), new HashSet<TrackPiece.PieceType>(balloonPieces));
        // The segment is PrePieces, the piece and PostPieces, so the entrance is expected to have
        // one piece before it and three middles after it.
        Assert.Equal(new[]
        {
            TrackPiece.PieceType.kTPBeforeTunnelTransitionEntrance, TrackPiece.PieceType.kTPTransitionTunnelEntrance,
            TrackPiece.PieceType.kTPTransitionTunnelMiddle, TrackPiece.PieceType.kTPTransitionTunnelMiddle,
            TrackPiece.PieceType.kTPTransitionTunnelMiddle,
        }, TrackSegment.SegmentTable[TrackPiece.PieceType.kTPTransitionTunnelEntrance]);
    }

    [Theory]
    [InlineData("allow-environment-set-transition", true)]
    [InlineData("balloon-enabled", false)]
    public void SettingSwitchedOffLeavesItsGroupOut(string key, bool tunnelsLeftOut)
    {
        // For "balloon-enabled" this writes {"balloon-enabled": false, "starting-envset": 0}, and
        // only the four tunnel pieces may remain, in the order the array lists them, since
        // Assert.Equal compares the sequences item by item.
        Wake("{\"" + key + "\": false, \"starting-envset\": 0}");
        Assert.Equal(tunnelsLeftOut ? balloonPieces : tunnelPieces, TrackBuilder.PieceTypes.Keys);
    }

    [Fact]
    public void CurrentEnvironmentSetIdComesFromManagerElseProfileElseSetting()
    {
        GameProfile.SharedInstance.Player.savedEnvSet = 3;
        TrackBuilder builder = Wake("{\"starting-envset\": 0}");
        // The setting's 0 is expected over the profile's 3, and once the key is gone, the
        // profile's 3.
        Assert.Equal(0, builder.CurrentEnvironmentSetId);
        File.WriteAllText(settingsFile, "{}");
        Assert.Equal(3, builder.CurrentEnvironmentSetId);

        var manager = new EnvironmentSetManager();
        // Once a manager is woken, its SetId of 2 is expected over both.
        typeof(EnvironmentSetManager).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
        manager.CurrentEnvironmentSet.SetId = 2;
        Assert.Equal(2, builder.CurrentEnvironmentSetId);
    }
}
