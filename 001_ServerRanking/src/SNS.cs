// The social networks; the number is what the server logs receive ((int)Kind).
public enum SNS
{
	None = 0,
	Facebook = 1,
	Twitter = 2,
	LINE = 3,
	GooglePlus = 4,
	GameCenter = 5,
	GooglePlayGameServices = 6,
	Instagram = 7,
	Mail = 8,
	SMS = 9,
}
