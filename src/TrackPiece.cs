public class TrackPiece
{
    // Implicitly numbered from 0: TrackBuilder indexes its lookup list by these values.
    public enum PieceType
    {
        kTPStraightFlat,
        kTPStraightFlatIntro,
        kTPBeforeTunnelTransitionEntrance,
        kTPTransitionTunnelEntrance,
        kTPTransitionTunnelMiddle,
        kTPTransitionTunnelMiddle2,
        kTPTransitionTunnelExit,
        kTPAfterTunnelTransitionExit,
        kTPBalloonEntrance,
        kTPBalloonExit,
        kTPBalloonStraight,
        kTPBalloonStraightShort,
        kTPBalloonFall,
    }
}
