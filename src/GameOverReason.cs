/// <summary>
/// Why a game ended. GameOverGui's image paths and SocialManager's share messages are indexed by this
/// order.
/// </summary>
public enum GameOverReason {
	COP,
	PHONE,
	NEST,
	GIRL,
	HI_SCORE
}
