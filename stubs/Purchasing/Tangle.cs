// Stand-in for the tangle classes that Unity IAP generates to hold the store keys for receipt
// validation, a stand-in written from the callers in src/. They hold no key: Data() is empty.

public static class GooglePlayTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}

public static class AppleTangle
{
    public static byte[] Data()
    {
        return new byte[0];
    }
}
