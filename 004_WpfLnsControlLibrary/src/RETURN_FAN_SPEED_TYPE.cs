
public class RETURN_FAN_SPEED_TYPE
{
    private string _displayName;
    private int _firstBit;
    private int _secondBit;
    public string DisplayName
    {
        get
        {
            return _displayName;
        }
        set
        {
            _displayName = value;
        }
    }
    public int FirstBit
    {
        get
        {
            return _firstBit;
        }
        set
        {
            _firstBit = value;
        }
    }
    public int SecondBit
    {
        get
        {
            return _secondBit;
        }
        set
        {
            _secondBit = value;
        }
    }
}
