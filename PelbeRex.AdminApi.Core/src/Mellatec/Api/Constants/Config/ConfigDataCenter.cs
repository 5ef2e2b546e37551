namespace Mellatec.Api.Constants.Config
{
    public static class ConfigDataCenter
    {
        /// <summary>
        /// Server number of coded messages (MessageFormats "s.m.c").
        /// </summary>
        public enum ServerSquareType
        {
            LorsazaPortalServer = 300
        }
    }
}
