namespace EVDEFEN.MFPM.Billing.Samsung
{
    /// <summary>
    /// The Samsung lists of jobs already billed: Brother's serializer, with a shared instance of
    /// its own, so each brand loads and keeps its own folder of .bin files.
    /// </summary>
    public class Serialization : Brother.Serialization.Serialization
    {
        public static new Serialization Instance;

        public static new Serialization GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Serialization();
            }
            return Instance;
        }
    }
}
