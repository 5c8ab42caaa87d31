/// <summary>
/// Marks a piece type as normal, or as starting or ending an environment or set transition.
/// </summary>
public enum TrackPieceTypeCategory
{
    kTrackPieceCategoryNormal,
    kTrackPieceCategoryEnvironmentTransitionStart,
    kTrackPieceCategoryEnvironmentTransitionEnd,
    kTrackPieceCategoryEnvironmentSetTransitionStart,
    kTrackPieceCategoryEnvironmentSetTransitionEnd,
}
