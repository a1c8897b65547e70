/// <summary>
/// A pair of whole-number grid coordinates, serialized so it can be set in the inspector.
/// </summary>
[System.Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
