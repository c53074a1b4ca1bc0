// The info-colour row: shows a state, its icon in its first look for 0 and its second (selected) look for any other value.
public class syvelinGui3dEveRowInfoColorProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowInfoColorProController
{
    private byte _value = 0;

    public void SetValue(byte value)
    {
        _value = value;
        _componentSelected = value != 0;
        update_presentation();
    }

    public byte GetValue()
    {
        return _value;
    }
}
