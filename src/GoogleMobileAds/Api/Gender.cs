namespace GoogleMobileAds.Api
{
    // Setting an ad request's gender. Use with AdRequest.Builder.SetGender() to
    // provide additional information for a more tailored ad experience.
    public enum Gender
    {
        // Targeting unknown.
        Unknown,

        // Targeting male users.
        Male,

        // Targeting female users.
        Female
    }
}
