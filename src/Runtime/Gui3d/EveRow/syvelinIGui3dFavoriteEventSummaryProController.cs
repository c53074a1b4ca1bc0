// One favourite of a favourites row: the node's own row (live, joined to its node) and an option icon.
public interface syvelinIGui3dFavoriteEventSummaryProController : syvelinIGui3dBaseController
{
    string id { get; set; }
    void setOptionIcon(IconModel icon);
    /// <summary>
    /// There are fifteen overloads, one per row kind, resolved at compile time from the argument's
    /// static type. Unlike the summaries that take preset colours, the RGB overload here takes only
    /// the row, and info, info-colour, info-colour-text and browser rows are also accepted.
    /// </summary>
    void AddComponent(syvelinIGui3dEveRowSwitchProController cmp);
    void AddComponent(syvelinIGui3dEveRowPulseProController cmp);
    void AddComponent(syvelinIGui3dEveRowLockProController cmp);
    void AddComponent(syvelinIGui3dEveRowShutterProController cmp);
    void AddComponent(syvelinIGui3dEveRowDropDownProController cmp);
    void AddComponent(syvelinIGui3dEveRowSliderProController cmp);
    void AddComponent(syvelinIGui3dEveRowTunerProController cmp);
    void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp);
    void AddComponent(syvelinIGui3dEveRowScenarioProController cmp);
    void AddComponent(syvelinIGui3dEveRowRGBProController cmp);
    void AddComponent(syvelinIGui3dEveRowSeekerProController cmp);
    void AddComponent(syvelinIGui3dEveRowInfoColorProController cmp);
    void AddComponent(syvelinIGui3dEveRowInfoColorTextProController cmp);
    void AddComponent(syvelinIGui3dEveRowInfoProController cmp);
    void AddComponent(syvelinIGui3dEveRowBrowserProController cmp);
}
