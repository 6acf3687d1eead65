namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    public class CurrentVersions
    {
        public const int KSF = 4;
        public const int KCF = 3;
        public const int KBF = 3;
        public const int KMF = 3;
        public const int KEF = 3;
        public const int KRF = 1;
        public const int KTF = 1;
        public const int XML = 1;
        public const int SAP = 1;
        public const int CSV = 1;
    }
}
