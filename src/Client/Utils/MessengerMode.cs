//Messengerに利用するEnumです
namespace Client.Utils {
    /// <summary>
    /// Two modes; DONT_REQUIRE_LISTENER is 0, so it is the default value.
    /// </summary>
    public enum MessengerMode {
        DONT_REQUIRE_LISTENER,
        REQUIRE_LISTENER
    }
}
