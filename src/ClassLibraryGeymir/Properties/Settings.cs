/*
 * Exposes the library's application-scoped settings through one shared instance. Each property
 * reads its value by key from the settings store; when configuration supplies nothing, the value
 * in its DefaultSettingValue attribute is used. No property has a setter, so every value is fixed
 * by configuration for the life of the process. Six entries are connection strings: four in MySQL
 * connector syntax, one in SQL Server syntax and one ODBC driver string. The rest hold SMTP
 * parameters and a separate user/password pair.
 */
namespace ClassLibraryGeymir.Properties {
    
    /// <summary>
    /// Stillingar forritasafnsins (Visual Studio Settings). Sjálfgefin gildi vísa á þessa vél.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once when the type initializes. Synchronized wraps it so that concurrent reads
        /// of the settings collection from different threads are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Every caller gets the same synchronized instance, so values loaded once are shared
        /// across the library.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// connStrVef, connStrYtri and connStrInnra have identical defaults. They differ only if
        /// configuration overrides them, so each call site chooses which configured database path
        /// it uses.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("server=localhost;user id=geymir;Password=geymir;persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8")]
        public string connStrVef {
            get {
                return ((string)(this["connStrVef"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("server=localhost;user id=geymir;Password=geymir;persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8")]
        public string connStrYtri {
            get {
                return ((string)(this["connStrYtri"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("server=localhost;user id=geymir;Password=geymir;persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8")]
        public string connStrInnra {
            get {
                return ((string)(this["connStrInnra"]));
            }
        }
        
        /// <summary>
        /// Same default as the other three MySQL strings plus AllowLoadLocalInfile=true. It is the
        /// only string here that lets the client send a local file to the server via LOAD DATA
        /// LOCAL INFILE.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("server=localhost;user id=geymir;Password=geymir;persist security info=True;database=geymsluskrá;allow user variables=True;character set=utf8;AllowLoadLocalInfile=true")]
        public string connStrLocal {
            get {
                return ((string)(this["connStrLocal"]));
            }
        }
        
        /// <summary>
        /// Uses SQL Server keywords (Data Source with a comma-separated port, Initial Catalog,
        /// Encrypt), so it must be opened with a SQL Server client rather than the MySQL connector.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=127.0.0.1,14330;Initial Catalog=AMFIL2;User ID=registry_reader;Password=registry;Encrypt=false")]
        public string connStrThjodskra {
            get {
                return ((string)(this["connStrThjodskra"]));
            }
        }
        
        /// <summary>
        /// ODBC-style string naming a driver, with a different database from the MySQL strings
        /// above.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DRIVER={MySQL ODBC 3.51 Driver}; server=localhost;uid=geymir;pwd=geymir;database=domabaekur; OPTION=3")]
        public string connStrOdbc {
            get {
                return ((string)(this["connStrOdbc"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string smtpServer {
            get {
                return ((string)(this["smtpServer"]));
            }
        }
        
        /// <summary>
        /// The property type is int, so the settings infrastructure converts the default text to an
        /// integer. The cast only unboxes that converted value.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2525")]
        public int smtpPort {
            get {
                return ((int)(this["smtpPort"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("geymir")]
        public string smtpNotandi {
            get {
                return ((string)(this["smtpNotandi"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("geymir")]
        public string smtpLykilord {
            get {
                return ((string)(this["smtpLykilord"]));
            }
        }
        
        /// <summary>
        /// innraNotandi and innraLykilord form a credential pair kept separate from the user ids
        /// embedded in the connection strings.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("root")]
        public string innraNotandi {
            get {
                return ((string)(this["innraNotandi"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_PASSWORD")]
        public string innraLykilord {
            get {
                return ((string)(this["innraLykilord"]));
            }
        }
    }
}
