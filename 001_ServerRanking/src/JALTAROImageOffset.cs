// One sprite rectangle of a packed sheet (pixels, top-left origin) with its trimmed padding.
public class JALTAROImageOffset
{
	public string name;
	public float x;
	public float y;
	public float width;
	public float height;
	public float paddingLeft;
	public float paddingTop;
	public float paddingRight;
	public float paddingBottom;

	public JALTAROImageOffset()
	{
	}

	public JALTAROImageOffset(string name, short x, short y, short width, short height, int paddingLeft, int paddingTop, int paddingRight, int paddingBottom)
	{
		this.name = name;
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.paddingLeft = paddingLeft;
		this.paddingTop = paddingTop;
		this.paddingRight = paddingRight;
		this.paddingBottom = paddingBottom;
	}
}
