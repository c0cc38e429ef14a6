namespace ElroTra.Proxies.Mobile {
    /// <summary>
    /// Declared in the Mobile namespace despite its folder; callers need that namespace to reach
    /// it.
    /// </summary>
    public enum VideoPrivacyProxyTypes {
        Private = 0,
        Unlisted = 1,
        Public = 2,
    }
}
