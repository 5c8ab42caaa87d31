using System.Collections.Generic;

public class TrackSegment
{
    // Each piece type to the piece types that placing it puts on the track, in order.
    public static Dictionary<TrackPiece.PieceType, List<TrackPiece.PieceType>> SegmentTable = null;

    public static void PopulateSegmentDictionary()
    {
        SegmentTable = new Dictionary<TrackPiece.PieceType, List<TrackPiece.PieceType>>();
        foreach (TrackPieceTypeDefinition def in TrackBuilder.PieceTypes.Values)
        {
            var segment = new List<TrackPiece.PieceType>(def.PrePieces);
            segment.Add(def.TrackType);
            segment.AddRange(def.PostPieces);
            SegmentTable.Add(def.TrackType, segment);
        }
    }
}
