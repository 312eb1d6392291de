// Message animations of the bingo dialog.
public enum EVENT_STATE
{
	BINGO,
	BINGO_COMPLETE,
	STAR_COMPLETE,
}
