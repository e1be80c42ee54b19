/// <summary>
/// Edge options for a web view transition, with None as the default zero value.
/// </summary>
public enum UniWebViewTransitionEdge {
    None,
    Top,
    Left,
    Bottom,
    Right
}

public enum UniWebViewToolbarPosition {
    Top,
    Bottom
}
