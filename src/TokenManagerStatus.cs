public enum TokenManagerStatus
{
    /// <summary>
    /// Initializing is zero and is therefore the starting value.
    /// </summary>
    Initializing,

    //When the user is browsing the shop.
    Shop,

    // When a message is shown in the shop
    Message
}
