// Stand-in for the SenseLock dongle's driver (a device): no dongle is ever attached here,
// so no key is found and the client warns as it does without a key.
namespace SenseLock
{
    public static class SenseLockKey
    {
        /// <returns>the key's id, 0 when no key is found</returns>
        public static int FindKeyId() => 0;
    }
}
