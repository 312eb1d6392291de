// Depth offsets of the transfer password quiz dialog's layers (title uses +1 too); MADAL is for dialogs above it.
public enum DEPTH_ADD_INDEX
{
	FILTER = 0,
	TITLE_CONTENTS = 2,
	DESC_CONTENTS = 4,
	INPUT_BOARD = 5,
	INPUT_CONTENTS = 6,
	HELP = 7,
	HELP_CONTENTS = 8,
	BUTTON = 9,
	MADAL = 20,
}
