// Text colour slots of an event dialog (keys of SeasonEventDialogInfo.str_col).
public enum EvStrCol
{
	BINGO_NUM_CLOSE,
	BINGO_NUM_OPEN,
	STAR_COUNT,
	DESCRIPTION,
}
