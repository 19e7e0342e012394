using System.Configuration;

namespace ExportUtility
{
    /// <summary>
    /// Values read once from App.config when Form1 loads: the shop database's connection string
    /// and the caption used on every message box.
    /// </summary>
    public static class ApplicationVariables
    {
        public static string ConnectionString { get; private set; }
        public static string ApplicationName { get; private set; }

        public static void Init()
        {
            ConnectionString = ConfigurationManager.ConnectionStrings["ShopDatabase"].ConnectionString;
            ApplicationName = ConfigurationManager.AppSettings["ApplicationName"];
        }
    }
}
