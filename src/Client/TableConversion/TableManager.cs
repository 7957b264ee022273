/*
 * Lazily creates and caches one object for each of sixteen table types behind a single shared
 * TableManager instance. Each table has two read-only properties. The CheckTable one builds the
 * object on first read, passing the table's name and the manager's datatype, and runs CheckVersion
 * once. The Table one goes through it and then runs Initialize once, tracked by a per-table bool.
 * Reading a Table property therefore always yields an object on which CheckVersion and then
 * Initialize have been called, while a CheckTable property alone gives one that has only been
 * version-checked.
 */
using Client.Utils;
using Client;

namespace Client.TableConversion {
    public class TableManager
    {
        /// <summary>
        /// The first read constructs the Club table with the manager's datatype and calls
        /// CheckVersion on it; every later read returns the cached object without checking again.
        /// It never calls Initialize, so callers that need Initialize to have run should read
        /// TableClub instead.
        /// </summary>
        public MT_Table_Club CheckTableClub
        {
            get
            {
                // A null field is the only sign that the table was never built, and nothing here
                // resets it, so CheckVersion runs at most once per table. The field is assigned
                // before CheckVersion is called, so if CheckVersion throws, the object is still
                // cached and later reads return it without retrying.
                if (this.mTableClub == null)
                {
                    this.mTableClub = new MT_Table_Club("Club", this.datatype);
                    this.mTableClub.CheckVersion();
                }
                return this.mTableClub;
            }
        }

        /// <summary>
        /// Goes through CheckTableClub, so the first read of this property builds and
        /// version-checks the table if that has not happened yet, and then initializes it.
        /// </summary>
        public MT_Table_Club TableClub
        {
            get
            {
                if (!this.mTablenitializeClub)
                {
                    // The flag is set before Initialize runs. An exception from Initialize
                    // therefore leaves it true and the call is never retried, and a read of
                    // TableClub from inside Initialize returns the same object instead of
                    // recursing.
                    this.mTablenitializeClub = true;
                    this.CheckTableClub.Initialize();
                }
                return this.CheckTableClub;
            }
        }

        /// <summary>
        /// Same build-once pattern as CheckTableClub, for the table named "ColorCard"; each
        /// constructor receives a name string spelled the same as its property suffix.
        /// </summary>
        public MT_Table_ColorCard CheckTableColorCard
        {
            get
            {
                if (this.mTableColorCard == null)
                {
                    this.mTableColorCard = new MT_Table_ColorCard("ColorCard", this.datatype);
                    this.mTableColorCard.CheckVersion();
                }
                return this.mTableColorCard;
            }
        }

        /// <summary>
        /// Example: reading CheckTableColorCard first and this property second runs CheckVersion on
        /// the first read and only Initialize on the second; reading this property first runs both,
        /// in that order, in one call.
        /// </summary>
        public MT_Table_ColorCard TableColorCard
        {
            get
            {
                if (!this.mTablenitializeColorCard)
                {
                    this.mTablenitializeColorCard = true;
                    this.CheckTableColorCard.Initialize();
                }
                return this.CheckTableColorCard;
            }
        }

        public MT_Table_Graph CheckTableGraph
        {
            get
            {
                if (this.mTableGraph == null)
                {
                    this.mTableGraph = new MT_Table_Graph("Graph", this.datatype);
                    this.mTableGraph.CheckVersion();
                }
                return this.mTableGraph;
            }
        }

        /// <summary>
        /// The Graph and GraphCurve tables are built and initialized independently; reading one
        /// touches neither the field nor the flag of the other.
        /// </summary>
        public MT_Table_Graph TableGraph
        {
            get
            {
                if (!this.mTablenitializeGraph)
                {
                    this.mTablenitializeGraph = true;
                    this.CheckTableGraph.Initialize();
                }
                return this.CheckTableGraph;
            }
        }

        public MT_Table_GraphCurve CheckTableGraphCurve
        {
            get
            {
                if (this.mTableGraphCurve == null)
                {
                    this.mTableGraphCurve = new MT_Table_GraphCurve("GraphCurve", this.datatype);
                    this.mTableGraphCurve.CheckVersion();
                }
                return this.mTableGraphCurve;
            }
        }

        public MT_Table_GraphCurve TableGraphCurve
        {
            get
            {
                if (!this.mTablenitializeGraphCurve)
                {
                    this.mTablenitializeGraphCurve = true;
                    this.CheckTableGraphCurve.Initialize();
                }
                return this.CheckTableGraphCurve;
            }
        }

        public MT_Table_Language CheckTableLanguage
        {
            get
            {
                if (this.mTableLanguage == null)
                {
                    // Every table receives the datatype value the manager holds at the moment its
                    // field is first filled; a table built earlier keeps whatever value it was
                    // given.
                    this.mTableLanguage = new MT_Table_Language("Language", this.datatype);
                    this.mTableLanguage.CheckVersion();
                }
                return this.mTableLanguage;
            }
        }

        public MT_Table_Language TableLanguage
        {
            get
            {
                if (!this.mTablenitializeLanguage)
                {
                    this.mTablenitializeLanguage = true;
                    this.CheckTableLanguage.Initialize();
                }
                return this.CheckTableLanguage;
            }
        }

        public MT_Table_Prompt CheckTablePrompt
        {
            get
            {
                if (this.mTablePrompt == null)
                {
                    this.mTablePrompt = new MT_Table_Prompt("Prompt", this.datatype);
                    this.mTablePrompt.CheckVersion();
                }
                return this.mTablePrompt;
            }
        }

        public MT_Table_Prompt TablePrompt
        {
            get
            {
                if (!this.mTablenitializePrompt)
                {
                    this.mTablenitializePrompt = true;
                    this.CheckTablePrompt.Initialize();
                }
                return this.CheckTablePrompt;
            }
        }

        public MT_Table_Settings CheckTableSettings
        {
            get
            {
                if (this.mTableSettings == null)
                {
                    this.mTableSettings = new MT_Table_Settings("Settings", this.datatype);
                    this.mTableSettings.CheckVersion();
                }
                return this.mTableSettings;
            }
        }

        public MT_Table_Settings TableSettings
        {
            get
            {
                // Checks only the bool, not the reference, because the reference is handled inside
                // CheckTableSettings; a table already built by an earlier CheckTableSettings read
                // is initialized here without being rebuilt.
                if (!this.mTablenitializeSettings)
                {
                    this.mTablenitializeSettings = true;
                    this.CheckTableSettings.Initialize();
                }
                return this.CheckTableSettings;
            }
        }

        public MT_Table_SkinColor CheckTableSkinColor
        {
            get
            {
                if (this.mTableSkinColor == null)
                {
                    this.mTableSkinColor = new MT_Table_SkinColor("SkinColor", this.datatype);
                    this.mTableSkinColor.CheckVersion();
                }
                return this.mTableSkinColor;
            }
        }

        public MT_Table_SkinColor TableSkinColor
        {
            get
            {
                if (!this.mTablenitializeSkinColor)
                {
                    this.mTablenitializeSkinColor = true;
                    this.CheckTableSkinColor.Initialize();
                }
                return this.CheckTableSkinColor;
            }
        }

        public MT_Table_StringMessage CheckTableStringMessage
        {
            get
            {
                if (this.mTableStringMessage == null)
                {
                    this.mTableStringMessage = new MT_Table_StringMessage("StringMessage", this.datatype);
                    this.mTableStringMessage.CheckVersion();
                }
                return this.mTableStringMessage;
            }
        }

        public MT_Table_StringMessage TableStringMessage
        {
            get
            {
                if (!this.mTablenitializeStringMessage)
                {
                    this.mTablenitializeStringMessage = true;
                    this.CheckTableStringMessage.Initialize();
                }
                return this.CheckTableStringMessage;
            }
        }

        public MT_Table_TestAction CheckTableTestAction
        {
            get
            {
                if (this.mTableTestAction == null)
                {
                    this.mTableTestAction = new MT_Table_TestAction("TestAction", this.datatype);
                    this.mTableTestAction.CheckVersion();
                }
                return this.mTableTestAction;
            }
        }

        public MT_Table_TestAction TableTestAction
        {
            get
            {
                if (!this.mTablenitializeTestAction)
                {
                    this.mTablenitializeTestAction = true;
                    this.CheckTableTestAction.Initialize();
                }
                return this.CheckTableTestAction;
            }
        }

        public MT_Table_TestConfig CheckTableTestConfig
        {
            get
            {
                if (this.mTableTestConfig == null)
                {
                    this.mTableTestConfig = new MT_Table_TestConfig("TestConfig", this.datatype);
                    this.mTableTestConfig.CheckVersion();
                }
                return this.mTableTestConfig;
            }
        }

        public MT_Table_TestConfig TableTestConfig
        {
            get
            {
                if (!this.mTablenitializeTestConfig)
                {
                    this.mTablenitializeTestConfig = true;
                    this.CheckTableTestConfig.Initialize();
                }
                return this.CheckTableTestConfig;
            }
        }

        public MT_Table_TestGaugeIndex CheckTableTestGaugeIndex
        {
            get
            {
                if (this.mTableTestGaugeIndex == null)
                {
                    this.mTableTestGaugeIndex = new MT_Table_TestGaugeIndex("TestGaugeIndex", this.datatype);
                    this.mTableTestGaugeIndex.CheckVersion();
                }
                return this.mTableTestGaugeIndex;
            }
        }

        public MT_Table_TestGaugeIndex TableTestGaugeIndex
        {
            get
            {
                if (!this.mTablenitializeTestGaugeIndex)
                {
                    this.mTablenitializeTestGaugeIndex = true;
                    this.CheckTableTestGaugeIndex.Initialize();
                }
                return this.CheckTableTestGaugeIndex;
            }
        }

        public MT_Table_Turorial CheckTableTurorial
        {
            get
            {
                if (this.mTableTurorial == null)
                {
                    // The name passed is "Turorial", matching the type and property spelling; the
                    // same string begins the names of the two tables that follow.
                    this.mTableTurorial = new MT_Table_Turorial("Turorial", this.datatype);
                    this.mTableTurorial.CheckVersion();
                }
                return this.mTableTurorial;
            }
        }

        public MT_Table_Turorial TableTurorial
        {
            get
            {
                if (!this.mTablenitializeTurorial)
                {
                    this.mTablenitializeTurorial = true;
                    this.CheckTableTurorial.Initialize();
                }
                return this.CheckTableTurorial;
            }
        }

        public MT_Table_TurorialCatalog CheckTableTurorialCatalog
        {
            get
            {
                if (this.mTableTurorialCatalog == null)
                {
                    this.mTableTurorialCatalog = new MT_Table_TurorialCatalog("TurorialCatalog", this.datatype);
                    this.mTableTurorialCatalog.CheckVersion();
                }
                return this.mTableTurorialCatalog;
            }
        }

        public MT_Table_TurorialCatalog TableTurorialCatalog
        {
            get
            {
                if (!this.mTablenitializeTurorialCatalog)
                {
                    this.mTablenitializeTurorialCatalog = true;
                    this.CheckTableTurorialCatalog.Initialize();
                }
                return this.CheckTableTurorialCatalog;
            }
        }

        public MT_Table_TurorialID CheckTableTurorialID
        {
            get
            {
                if (this.mTableTurorialID == null)
                {
                    this.mTableTurorialID = new MT_Table_TurorialID("TurorialID", this.datatype);
                    this.mTableTurorialID.CheckVersion();
                }
                return this.mTableTurorialID;
            }
        }

        public MT_Table_TurorialID TableTurorialID
        {
            get
            {
                if (!this.mTablenitializeTurorialID)
                {
                    this.mTablenitializeTurorialID = true;
                    this.CheckTableTurorialID.Initialize();
                }
                return this.CheckTableTurorialID;
            }
        }

        public MT_Table_UrlConfig CheckTableUrlConfig
        {
            get
            {
                if (this.mTableUrlConfig == null)
                {
                    this.mTableUrlConfig = new MT_Table_UrlConfig("UrlConfig", this.datatype);
                    this.mTableUrlConfig.CheckVersion();
                }
                return this.mTableUrlConfig;
            }
        }

        public MT_Table_UrlConfig TableUrlConfig
        {
            get
            {
                if (!this.mTablenitializeUrlConfig)
                {
                    this.mTablenitializeUrlConfig = true;
                    // Like every Table property, this returns the object whether or not the flag
                    // was already set, so the return value never depends on the flag.
                    this.CheckTableUrlConfig.Initialize();
                }
                return this.CheckTableUrlConfig;
            }
        }

        /// <summary>
        /// Creates the single manager on the first read and caches it in the static field. The only
        /// assignment to datatype in this class is the 0 here, which equals the int default, so
        /// every table this manager builds receives datatype 0.
        /// </summary>
        public static TableManager Instance
        {
            get
            {
                if (TableManager._instance == null)
                {
                    TableManager._instance = new TableManager();
                    TableManager._instance.datatype = 0;
                }
                return TableManager._instance;
            }
        }

        /// <summary>
        /// Shared instance behind Instance; null until the first read.
        /// </summary>
        private static TableManager _instance;
        /// <summary>
        /// Passed to each table constructor once, when that table's field is first filled.
        /// </summary>
        private int datatype;
        /// <summary>
        /// Null until CheckTableClub or TableClub is first read.
        /// </summary>
        private MT_Table_Club mTableClub;

        /// <summary>
        /// True once TableClub has started Initialize on the Club table, even if Initialize did not
        /// finish; each table below has the same field-and-flag pair.
        /// </summary>
        private bool mTablenitializeClub;

        private MT_Table_ColorCard mTableColorCard;

        private bool mTablenitializeColorCard;

        private MT_Table_Graph mTableGraph;

        private bool mTablenitializeGraph;

        private MT_Table_GraphCurve mTableGraphCurve;

        private bool mTablenitializeGraphCurve;

        private MT_Table_Language mTableLanguage;

        private bool mTablenitializeLanguage;

        private MT_Table_Prompt mTablePrompt;

        private bool mTablenitializePrompt;

        private MT_Table_Settings mTableSettings;

        private bool mTablenitializeSettings;

        private MT_Table_SkinColor mTableSkinColor;

        private bool mTablenitializeSkinColor;

        private MT_Table_StringMessage mTableStringMessage;

        private bool mTablenitializeStringMessage;

        private MT_Table_TestAction mTableTestAction;

        private bool mTablenitializeTestAction;

        private MT_Table_TestConfig mTableTestConfig;

        private bool mTablenitializeTestConfig;

        private MT_Table_TestGaugeIndex mTableTestGaugeIndex;

        private bool mTablenitializeTestGaugeIndex;

        private MT_Table_Turorial mTableTurorial;

        private bool mTablenitializeTurorial;

        private MT_Table_TurorialCatalog mTableTurorialCatalog;

        private bool mTablenitializeTurorialCatalog;

        private MT_Table_TurorialID mTableTurorialID;

        private bool mTablenitializeTurorialID;

        /// <summary>
        /// Last field-and-flag pair; adding a table means a new field, a new flag, and both
        /// properties in this same shape.
        /// </summary>
        private MT_Table_UrlConfig mTableUrlConfig;

        private bool mTablenitializeUrlConfig;
    }
}
