namespace SQLDecryptor {
  using System;
  using System.Collections;
  using System.Data;
  using System.Text.RegularExpressions;
  using System.Text;
  using System.Drawing;
  using System.IO;

  /// <summary>
  /// Converts T-SQL text into syntax-highlighted RTF.
  /// </summary>
  public class SyntaxHighlighter {

    #region Events

    /// <summary>
    /// The backing delegate stays private, so only this class can raise the event. Subscribers can
    /// add and remove handlers only through OnHighlightingFinished.
    /// </summary>
    private event SyntaxHighlighterEventHandler _onHighlightingFinished = null;

    /// <summary>
    /// Fires when the HighlightRichText method has finished
    /// </summary>
    public event SyntaxHighlighterEventHandler OnHighlightingFinished {
      // This passes straight through to the private delegate. Adding the same handler twice makes
      // it run twice per result.
      add { _onHighlightingFinished += value; }
      remove { _onHighlightingFinished -= value; }
    }

    #endregion

    #region Declarations

    /// <summary>
    /// This list holds the blue words: statement keywords, SET options, table hints and type names.
    /// All five lists are filled once by the constructor and only read after that.
    /// </summary>
    private ArrayList SQLKeywords = new ArrayList();
    /// <summary>
    /// This list holds the gray words: logical words and single-character operators.
    /// Multi-character operators such as "&gt;=" split into separate tokens or stay attached to
    /// other text, so only exact single tokens match.
    /// </summary>
    private ArrayList SQLGraywords = new ArrayList();
    /// <summary>
    /// This list holds the magenta words: built-in functions and @@ system variables.
    /// </summary>
    private ArrayList SQLPinkwords = new ArrayList();
    /// <summary>
    /// This list holds the lime green words: legacy sys* tables and dotted sys. catalog views.
    /// Dotted names only match through the sys-joining step in HighlightText.
    /// </summary>
    private ArrayList SQLGreenwords = new ArrayList();
    /// <summary>
    /// This list holds the dark red words: sp_, xp_ and fn_ procedure and function names.
    /// </summary>
    private ArrayList SQLDarkRedwords = new ArrayList();

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Constructor
    /// </summary>
    public SyntaxHighlighter()
      : base() {

      // The lists must be filled before any call to HighlightText. Every token is looked up in
      // them.
      LoadKeyWords();

    } //SyntaxHighlighter


    /// <summary>
    /// Destructor
    /// </summary>
    ~SyntaxHighlighter() {

      // CleanUp sets every list to null. Any later HighlightText call on this instance would throw
      // a NullReferenceException at the first keyword lookup.
      CleanUp();
      System.GC.Collect(0);

    }

    #endregion

    #region Methods

    /// <summary>
    /// Clears out all the ArrayLists
    /// </summary>
    public void CleanUp() {

      // Each list is cleared, trimmed and released in turn. After this the instance cannot
      // highlight again, and a second call throws a NullReferenceException, because Clear is
      // called on the null list.
      this.SQLDarkRedwords.Clear();
      this.SQLDarkRedwords.TrimToSize();
      this.SQLDarkRedwords = null;

      this.SQLGraywords.Clear();
      this.SQLGraywords.TrimToSize();
      this.SQLGraywords = null;

      this.SQLGreenwords.Clear();
      this.SQLGreenwords.TrimToSize();
      this.SQLGreenwords = null;

      this.SQLKeywords.Clear();
      this.SQLKeywords.TrimToSize();
      this.SQLKeywords = null;

      this.SQLPinkwords.Clear();
      this.SQLPinkwords.TrimToSize();
      this.SQLPinkwords = null;

      // The finalizer would call this a second time on the released lists.
      GC.SuppressFinalize(this);

    }


    /// <summary>
    /// Loads the built-in word lists into the ArrayLists
    /// </summary>
    private void LoadKeyWords() {
      // Load blue words into the SQLKeywords ArrayList.
      this.SQLKeywords.AddRange(
        new string[412] {   "add",
                           "alter",
                           "ansi_defaults",
                           "ansi_nulls",
                           "ansi_null_dflt_on",
                           "ansi_null_dflt_off",
                           "ansi_padding",
                           "ansi_warnings",
                           "arithabort",
                           "arithignore",
                           "as",
                           "asc",
                           "authorization",
                           "backup",
                           "begin",
                           "break",
                           "browse",
                           "bulk",
                           "by",
                           "cascade",
                           "char",
                           "check",
                           "checkpoint",
                           "close",
                           "clustered",
                           "collate",
                           "column",
                           "commit",
                           "compute",
                           "concat_null_yields_null",
                           "constraint",
                           "contains",
                           "containstable",
                           "continue",
                           "create",
                           "current",
                           "current_date",
                           "current_time",
                           "cursor",
                           "cursor_close_on_commit",
                           "database",
                           "dateformat",
                           "dbcc",
                           "deadlock_priority",
                           "deallocate",
                           "declare",
                           "default",
                           "delete",
                           "deny",
                           "desc",
                           "disable_def_cnst_chk",
                           "disk",
                           "distinct",
                           "distributed",
                           "drop",
                           "dummy",
                           "dump",
                           "else",
                           "end",
                           "errlvl",
                           "escape",
                           "except",
                           "exec",
                           "mirrorexit",
                           "once",
                           "pipe",
                           "execute",
                           "exit",
                           "fetch",
                           "file",
                           "fillfactor",
                           "fips_flagger",
                           "fmtonly",
                           "for",
                           "forceplan",
                           "foreign",
                           "freetext",
                           "from",
                           "full",
                           "function",
                           "goto",
                           "grant",
                           "group",
                           "grouping",
                           "having",
                           "holdlock",
                           "id",
                           "identity_insert",
                           "permanent",
                           "perm",
                           "identitycol",
                           "if",
                           "implicit_transactions",
                           "index",
                           "insensitive",
                           "insert",
                           "intersect",
                           "instead",
                           "into",
                           "io",
                           "is",
                           "isolation",
                           "key",
                           "kill",
                           "level",
                           "lineno",
                           "load",
                           "mslogreader_history",
                           "name",
                           "national",
                           "nocheck",
                           "nocount",
                           "nonclustered",
                           "noexec",
                           "numeric_roundabort",
                           "of",
                           "off",
                           "offsets",
                           "on",
                           "only",
                           "open",
                           "opendatasource",
                           "openquery",
                           "openrowset",
                           "openxml",
                           "option",
                           "order",
                           "out",
                           "over",
                           "parseonly",
                           "percent",
                           "plan",
                           "percision",
                           "primary",
                           "print",
                           "proc",
                           "procedure",
                           "profile",
                           "public",
                           "query_governor_cost_limit",
                           "quoted_identifier",
                           "raiserror",
                           "read",
                           "readtext",
                           "reconfigure",
                           "references",
                           "remote_proc_transactions",
                           "replication",
                           "restore",
                           "restrict",
                           "return",
                           "returns",
                           "revoke",
                           "rollback",
                           "rowcount",
                           "rowguidcol",
                           "rule",
                           "save",
                           "schema",
                           "scroll",
                           "select",
                           "set",
                           "setuser",
                           "size",
                           "showplan_all",
                           "showplan_text",
                           "shutdown",
                           "sql_variant",
                           "statistics",
                           "table",
                           "textsize",
                           "then",
                           "time",
                           "to",
                           "top",
                           "tran",
                           "transaction",
                           "trigger",
                           "truncate",
                           "tsequal",
                           "union",
                           "unique",
                           "update",
                           "updatetext",
                           "use",
                           "values",
                           "errorexit",
                           "controlrow",
                           "confirm",
                           "varying",
                           "view",
                           "waitfor",
                           "when",
                           "where",
                           "while",
                           "with",
                           "writetext",
                           "committed",
                           "floppy",
                           "recovery",
                           "remote",
                           "absolute",
                           "encryption",
                           "cube",
                           "output",
                           "dynamic",
                           "forward",
                           "views",
                           "functions",
                           "showcontig",
                           "checkfilegroup",
                           "int",
                           "smallint",
                           "bigint",
                           "varchar",
                           "char",
                           "numeric",
                           "real",
                           "smallmoney",
                           "checktable",
                           "checkdb",
                           "checkalloc",
                           "static",
                           "varbinary",
                           "bit",
                           "double",
                           "float",
                           "decimal",
                           "tinyint",
                           "datetime",
                           "implicit",
                           "nowait",
                           "global",
                           "forward_only",
                           "keyset",
                           "smalldatetime",
                           "image",
                           "money",
                           "nchar",
                           "nvarchar",
                           "ntext",
                           "sysname",
                           "text",
                           "timestamp",
                           "fast_forward",
                           "scroll_locks",
                           "uniqueidentifier",
                           "xact_abort",
                           "work",
                           "uncommitted",
                           "temporary",
                           "temp",
                           "tape",
                           "serializable",
                           "repeatable",
                           "privileges",
                           "prepare",
                           "end-exec",
                           "freetexttable",
                           "after",
                           "recompile",
                           "next",
                           "local",
                           "read_only",
                           "optimistic",
                           "type_warning",
                           "norecompute",
                           "sample",
                           "rows",
                           "fullscan",
                           "action",
                           "filegroup",
                           "no",
                           "textimage_on",
                           "ties",
                           "hash",
                           "concat",
                           "merge",
                           "loop",
                           "fast",
                           "force",
                           "maxdop",
                           "robust",
                           "keep",
                           "keepfixed",
                           "expand",
                           "schemabinding",
                           "view_metadata",
                           "statistics_norecompute",
                           "drop_existing",
                           "ignore_dup_key",
                           "pad_index",
                           "fastfirstrow",
                           "paglock",
                           "readcommitted",
                           "repeatableread",
                           "rowlock",
                           "tablock",
                           "tablockx",
                           "updlock",
                           "nolock",
                           "readpast",
                           "readuncommitted",
                           "headeronly",
                           "nounload",
                           "unload",
                           "password",
                           "mediapassword",
                           "rollup",
                           "integer",
                           "binary",
                           "base64",
                           "elements",
                           "xmldata",
                           "explicit",
                           "auto",
                           "raw",
                           "xml",
                           "restricted_user",
                           "filegrowth",
                           "maxsize",
                           "filename",
                           "modify",
                           "remove",
                           "stopbeforemark",
                           "stopatmark",
                           "stopat",
                           "stats",
                           "restart",
                           "rewind",
                           "norewind",
                           "norecovery",
                           "standby",
                           "medianame",
                           "move",
                           "partial",
                           "truncate_only",
                           "no_log",
                           "noskip",
                           "skip",
                           "no_truncate",
                           "mediadescription",
                           "init",
                           "noinit",
                           "format",
                           "noformat",
                           "retaindays",
                           "expiredate",
                           "description",
                           "blocksize",
                           "differential",
                           "noreset",
                           "opentran",
                           "tableresults",
                           "no_infomsgs",
                           "all_indexes",
                           "all_levels",
                           "tracestatus",
                           "newalloc",
                           "checkident",
                           "checkcatalog",
                           "useroptions",
                           "sqlperf",
                           "show_statistics",
                           "proccache",
                           "outputbuffer",
                           "inputbuffer",
                           "unpintable",
                           "traceon",
                           "traceoff",
                           "pintable",
                           "help",
                           "free",
                           "updateusage",
                           "shrinkfile",
                           "shrinkdatabase",
                           "dbrepair",
                           "physical_only",
                           "estimateonly",
                           "all_constraints",
                           "logspace",
                           "vardecimal",
                           "write",
                           "rewindonly",
                           "try",
                           "catch",
                           "verifyonly",
                           "labelonly",
                           "dialog",
                           "conversation",
                           "get",
                           "message",
                           "queue",
                           "receive",
                           "send",
                           "event",
                           "notification",
                           "assembly",
                           "server",
                           "language",
                           "aggregate",
                           "type",
                           "service",
                           "index",
                           "certificate",
                           "application",
                           "role",
                           "synonym",
                           "partition",
                           "asymmetric",
                           "symmetric",
                           "datefirst"}
      );

      // Load gray words into the SQLGraywords ArrayList.
      this.SQLGraywords.AddRange(
        new string[27] {"cross",
                       "between",
                       "all",
                       "and",
                       "any",
                       "null",
                       "not",
                       "or",
                       "in",
                       "exists",
                       "join",
                       "like",
                       "outer",
                       "some",
                       "inner",
                       ">",
                       "<",
                       "!",
                       "=",
                       "+",
                       "-",
                       "(",
                       ")",
                       "!=",
                       "*",
                       "/",
                       "%"});

      // Load pink words into the SQLPinkwords ArrayList.
      this.SQLPinkwords.AddRange(
        new string[171] {
                       "convert",
                       "coalesce",
                       "case",
                       "@@fetch_status",
                       "@@error",
                       "current_timestamp",
                       "current_user",
                       "left",
                       "nullif",
                       "right",
                       "session_user",
                       "system_user",
                       "user",
                       "rtrim",
                       "ltrim",
                       "@@connections",
                       "@@cpu_busy",
                       "@@cursor_rows",
                       "@@datefirst",
                       "@@dbts",
                       "@@identity",
                       "@@idle",
                       "@@io_busy",
                       "@@langid",
                       "@@language",
                       "@@lock_timeout",
                       "@@max_connections",
                       "@@max_percision",
                       "@@nestlevel",
                       "@@options",
                       "@@pack_received",
                       "@@pack_sent",
                       "@@packet_errors",
                       "@@procid",
                       "@@remserver",
                       "@@rowcount",
                       "@@servername",
                       "@@servicename",
                       "@@spid",
                       "@@textsize",
                       "@@timeticks",
                       "@@total_errors",
                       "@@total_read",
                       "@@total_write",
                       "@@trancount",
                       "@@version",
                       "app_name",
                       "avg",
                       "binary_checksum",
                       "checksum",
                       "checksum_agg",
                       "count",
                       "count_big",
                       "distinct",
                       "stdev",
                       "stdevp",
                       "sum",
                       "var",
                       "varp",
                       "cast",
                       "substring",
                       "abs",
                       "acos",
                       "ascii",
                       "asin",
                       "atan",
                       "atn2",
                       "avg",
                       "ceiling",
                       "cos",
                       "cot",
                       "count",
                       "count_big",
                       "degrees",
                       "exp",
                       "floor",
                       "log",
                       "log10",
                       "pi",
                       "power",
                       "radians",
                       "rand",
                       "round",
                       "sign",
                       "sin",
                       "square",
                       "sqrt",
                       "tan",
                       "cursor_status",
                       "datalength",
                       "dateadd",
                       "datediff",
                       "datename",
                       "datepart",
                       "day",
                       "db_name",
                       "getdate",
                       "getutcdate",
                       "month",
                       "year",
                       "col_length",
                       "col_name",
                       "columnproperty",
                       "databaseproperty",
                       "databasepropertyex",
                       "db_id",
                       "file_id",
                       "file_name",
                       "filegroup_id",
                       "filegroup_name",
                       "filegroupproperty",
                       "fileproperty",
                       "fulltextcatalogproperty",
                       "fulltextserviceproperty",
                       "index_col",
                       "indexkey_property",
                       "indexproperty",
                       "object_id",
                       "object_name",
                       "objectproperty",
                       "sql_variant_property",
                       "typeproperty",
                       "is_member",
                       "is_srvrolemember",
                       "suser_sid",
                       "suser_sname",
                       "suser_name",
                       "user_id",
                       "soundex",
                       "patindex",
                       "space",
                       "charindex",
                       "replace",
                       "str",
                       "difference",
                       "quotename",
                       "stuff",
                       "replicate",
                       "len",
                       "reverse",
                       "unicode",
                       "lower",
                       "upper",
                       "collationproperty",
                       "formatmessage",
                       "getansinull",
                       "host_id",
                       "host_name",
                       "ident_current",
                       "ident_incr",
                       "ident_seed",
                       "isdate",
                       "isnull",
                       "isnumeric",
                       "newid",
                       "nullif",
                       "parsename",
                       "permissions",
                       "scope_identity",
                       "serverproperty",
                       "sessionproperty",
                       "stats_date",
                       "user_name",
                       "textptr",
                       "textvalid",
                       "suser_id",
                       "max",
                       "min",
                       "$partition",
                       "@@max_precision",
                       "day"}
      );

      // Load green words into the SQLGreenwords ArrayList.
      this.SQLGreenwords.AddRange(
        new string[211] {"sysaltfiles",
                          "syslockinfo",
                          "syscacheobjects",
                          "syslogins",
                          "syscharsets",
                          "sysmessages",
                          "sysconfigures",
                          "sysoledbusers",
                          "syscurconfigs",
                          "sysperfinfo",
                          "sysdatabases",
                          "sysprocesses",
                          "sysdevices",
                          "sysremotelogins",
                          "syslanguages",
                          "sysservers",
                          "system",
                          "syscolumns",
                          "sysindexkeys",
                          "syscomments",
                          "sysmembers",
                          "sysconstraints",
                          "sysobjects",
                          "sysdepends",
                          "syspermissions",
                          "sysfilegroups",
                          "sysprotects",
                          "sysfiles",
                          "sysreferences",
                          "sysforeignkeys",
                          "systypes",
                          "sysfulltextcatalogs",
                          "sysusers",
                          "sysindexes",
                          "sysalerts",
                          "sysjobsteps",
                          "syscategories",
                          "sysnotifications",
                          "sysdownloadlist",
                          "sysoperators",
                          "sysjobhistory",
                          "systargetservergroupmembers",
                          "sysjobs",
                          "systargetservergroups",
                          "sysjobschedules",
                          "systargetservers",
                          "sysjobservers",
                          "systaskids",
                          "sysdatabases",
                          "sysservers",
                          "sysmergearticles",
                          "sysmergepublications",
                          "sysmergesubscriptions",
                          "sysarticles",
                          "syspublications",
                          "syssubscriptions",
                          "sysopentapes",
                          "sysxlogins",
                          "sysremote_views",
                          "sysremote_tables",
                          "sysremote_table_privileges",
                          "sysremote_statistics",
                          "sysremote_schemata",
                          "sysremote_provider_types",
                          "sysremote_primary_keys",
                          "sysremote_indexes",
                          "sysremote_foreign_keys",
                          "sysremote_columns",
                          "sysremote_column_privileges",
                          "sysremote_catalogs",
                          "sysproperties",
                          "syslocks",
                          "sysfulltextnotify",
                          "systasks",
                          "sysfiles1",
                          "syscursors",
                          "syscursortables",
                          "syscursorrefs",
                          "syscursorcolumns",
                          "sysbackuphistory",
                          "sysusages",
                          "syskeys",
                          "syssegments",
                          "syshistory",
                          "sysrestorehistory",
                          "sysrestoredetail",
                          "sysbackupdetail",
                          "sysprocedures",
                          "systranschemas",
                          "sysmergepartitioninfo",
                          "sysarticlecolumns",
                          "sysmergearticlecolumns",
                          "sys.columns",
                          "sys.database_role_members",
                          "sys.objects",
                          "sys.database_permissions",
                          "sys.server_permissions",
                          "sys.types",
                          "sys.database_principals",
                          "sys.dm_exec_plan_attributes",
                          "sys.dm_exec_requests",
                          "sys.assemblies",
                          "sys.assembly_references",
                          "sys.assembly_files",
                          "sys.backup_devices",
                          "sys.database_files",
                          "sys.databases",
                          "sys.database_mirroring",
                          "sys.database_recovery_status",
                          "sys.master_files",
                          "sys.database_mirroring_witnesses",
                          "sys.data_spaces",
                          "sys.fulltext_document_types",
                          "sys.destination_data_spaces",
                          "sys.fulltext_index_catalog_usages",
                          "sys.filegroups",
                          "sys.partition_schemes",
                          "sys.fulltext_catalogs",
                          "sys.database_mirroring_endpoints",
                          "sys.service_broker_endpoints",
                          "sys.endpoints",
                          "sys.soap_endpoints",
                          "sys.endpoint_webmethods",
                          "sys.tcp_endpoints",
                          "sys.http_endpoints",
                          "sys.via_endpoints",
                          "sys.extended_properties",
                          "sys.linked_logins",
                          "sys.servers",
                          "sys.remote_logins",
                          "sys.messages",
                          "sys.allocation_units",
                          "sys.numbered_procedures",
                          "sys.assembly_modules",
                          "sys.numbered_procedure_parameters",
                          "sys.check_constraints",
                          "sys.parameters",
                          "sys.computed_columns",
                          "sys.partitions",
                          "sys.default_constraints",
                          "sys.procedures",
                          "sys.events",
                          "sys.service_queues",
                          "sys.event_notifications",
                          "sys.sql_dependencies",
                          "sys.extended_procedures",
                          "sys.stats",
                          "sys.foreign_keys",
                          "sys.stats_columns",
                          "sys.foreign_key_columns",
                          "sys.sql_modules",
                          "sys.fulltext_indexes",
                          "sys.synonyms",
                          "sys.fulltext_index_columns",
                          "sys.tables",
                          "sys.identity_columns",
                          "sys.views",
                          "sys.indexes",
                          "sys.triggers",
                          "sys.index_columns",
                          "sys.trigger_events",
                          "sys.key_constraints",
                          "sys.traces",
                          "sys.partition_functions",
                          "sys.partition_range_values",
                          "sys.partition_parameters",
                          "sys.assembly_types",
                          "sys.schemas",
                          "sys.master_key_passwords",
                          "sys.sql_logins",
                          "sys.server_principals",
                          "sys.system_components_surface_area_configuration",
                          "sys.server_role_members",
                          "sys.asymmetric_keys",
                          "sys.crypt_properties",
                          "sys.certificates",
                          "sys.key_encryptions",
                          "sys.credentials",
                          "sys.symmetric_keys",
                          "sys.conversation_endpoints",
                          "sys.service_contract_usages",
                          "sys.conversation_groups",
                          "sys.service_message_types",
                          "sys.remote_service_bindings",
                          "sys.service_queue_usages",
                          "sys.routes",
                          "sys.services",
                          "sys.service_contracts",
                          "sys.transmission_queue",
                          "sys.service_contract_message_usages",
                          "sys.configurations",
                          "sys.trace_columns",
                          "sys.fulltext_languages",
                          "sys.trace_events",
                          "sys.trace_categories",
                          "sys.trace_subclass_values",
                          "sys.column_xml_schema_collection_usage",
                          "sys.parameter_xml_schema_collection_usages",
                          "sys.xml_schema_attributes",
                          "sys.xml_schema_model_groups",
                          "sys.xml_schema_component_placements",
                          "sys.xml_schema_collections",
                          "sys.xml_schema_components",
                          "sys.xml_schema_namespaces",
                          "sys.xml_schema_elements",
                          "sys.xml_schema_types",
                          "sys.xml_schema_facets",
                          "sys.xml_schema_wildcard_namespaces",
                          "sys.xml_indexes",
                          "sys.xml_schema_wildcards",
                          "sys.fn_builtin_permissions"}
      );

      // Load dark red words into the SQLDarkRedwords ArrayList.
      this.SQLDarkRedwords.AddRange(
        new string[1269] {"sp_activedirectory_obj",
                           "sp_activedirectory_scp",
                           "sp_column_privileges",
                           "sp_special_columns",
                           "sp_columns",
                           "sp_sproc_columns",
                           "sp_databases",
                           "sp_statistics",
                           "sp_fkeys",
                           "sp_stored_procedures",
                           "sp_pkeys",
                           "sp_table_privileges",
                           "sp_server_info",
                           "sp_tables",
                           "sp_cursor_list",
                           "sp_describe_cursor_columns",
                           "sp_describe_cursor",
                           "sp_describe_cursor_tables",
                           "sp_add_maintenance_plan",
                           "sp_delete_maintenance_plan_db",
                           "sp_add_maintenance_plan_db",
                           "sp_delete_maintenance_plan_job",
                           "sp_add_maintenance_plan_job",
                           "sp_help_maintenance_plan",
                           "sp_delete_maintenance_plan",
                           "sp_addlinkedserver",
                           "sp_indexes",
                           "sp_addlinkedsrvlogin",
                           "sp_linkedservers",
                           "sp_catalogs",
                           "sp_primarykeys",
                           "sp_column_privileges_ex",
                           "sp_serveroption",
                           "sp_columns_ex",
                           "sp_table_privileges_ex",
                           "sp_droplinkedsrvlogin",
                           "sp_tables_ex",
                           "sp_foreignkeys",
                           "sp_fulltext_catalog",
                           "sp_help_fulltext_catalogs_cursor",
                           "sp_fulltext_column",
                           "sp_help_fulltext_columns",
                           "sp_fulltext_database",
                           "sp_help_fulltext_columns_cursor",
                           "sp_fulltext_service",
                           "sp_help_fulltext_tables",
                           "sp_fulltext_table",
                           "sp_help_fulltext_tables_cursor",
                           "sp_help_fulltext_catalogs",
                           "sp_resolve_logins",
                           "sp_add_log_shipping_database",
                           "sp_delete_log_shipping_database",
                           "sp_add_log_shipping_plan",
                           "sp_delete_log_shipping_plan",
                           "sp_add_log_shipping_plan_database",
                           "sp_delete_log_shipping_plan_database",
                           "sp_add_log_shipping_primary",
                           "sp_delete_log_shipping_primary",
                           "sp_add_log_shipping_secondary",
                           "sp_delete_log_shipping_secondary",
                           "sp_can_tlog_be_applied",
                           "sp_get_log_shipping_monitor_info",
                           "sp_change_monitor_role",
                           "sp_remove_log_shipping_monitor",
                           "sp_change_primary_role",
                           "sp_change_secondary_role",
                           "sp_update_log_shipping_monitor_info",
                           "sp_create_log_shipping_monitor_account",
                           "sp_update_log_shipping_plan",
                           "sp_msremovedbreplication",
                           "sp_define_log_shipping_monitor",
                           "sp_update_log_shipping_plan_database",
                           "sp_msmakeinsertproc",
                           "sp_oacreate",
                           "sp_oamethod",
                           "sp_oadestroy",
                           "sp_oasetproperty",
                           "sp_oageterrorinfo",
                           "sp_oastop",
                           "sp_oagetproperty",
                           "sp_add_agent_parameter",
                           "sp_enableagentoffload",
                           "sp_add_agent_profile",
                           "sp_enumcustomresolvers",
                           "sp_addarticle",
                           "sp_enumdsn",
                           "sp_adddistpublisher",
                           "sp_enumfullsubscribers",
                           "sp_adddistributiondb",
                           "sp_expired_subscription_cleanup",
                           "sp_adddistributor",
                           "sp_generatefilters",
                           "sp_addmergealternatepublisher",
                           "sp_getagentoffloadinfo",
                           "sp_addmergearticle",
                           "sp_getmergedeletetype",
                           "sp_addmergefilter",
                           "sp_get_distributor",
                           "sp_addmergepublication",
                           "sp_getqueuedrows",
                           "sp_addmergepullsubscription",
                           "sp_getsubscriptiondtspackagename",
                           "sp_addmergepullsubscription_agent",
                           "sp_grant_publication_access",
                           "sp_addmergesubscription",
                           "sp_help_agent_default",
                           "sp_addpublication",
                           "sp_help_agent_parameter",
                           "sp_addpublication_snapshot",
                           "sp_help_agent_profile",
                           "sp_addpublisher70",
                           "sp_helparticle",
                           "sp_addpullsubscription",
                           "sp_helparticlecolumns",
                           "sp_addpullsubscription_agent",
                           "sp_helparticledts",
                           "sp_addscriptexec",
                           "sp_helpdistpublisher",
                           "sp_addsubscriber",
                           "sp_helpdistributiondb",
                           "sp_addsubscriber_schedule",
                           "sp_helpdistributor",
                           "sp_addsubscription",
                           "sp_helpmergealternatepublisher",
                           "sp_addsynctriggers",
                           "sp_helpmergearticle",
                           "sp_addtabletocontents",
                           "sp_helpmergearticlecolumn",
                           "sp_adjustpublisheridentityrange",
                           "sp_helpmergearticleconflicts",
                           "sp_article_validation",
                           "sp_helpmergeconflictrows",
                           "sp_articlecolumn",
                           "sp_helpmergedeleteconflictrows",
                           "sp_articlefilter",
                           "sp_helpmergefilter",
                           "sp_articlesynctranprocs",
                           "sp_helpmergepublication",
                           "sp_articleview",
                           "sp_helpmergepullsubscription",
                           "sp_attachsubscription",
                           "sp_helpmergesubscription",
                           "sp_browsesnapshotfolder",
                           "sp_helppublication",
                           "sp_browsemergesnapshotfolder",
                           "sp_help_publication_access",
                           "sp_browsereplcmds",
                           "sp_helppullsubscription",
                           "sp_change_agent_parameter",
                           "sp_helpreplfailovermode",
                           "sp_change_agent_profile",
                           "sp_helpreplicationdboption",
                           "sp_changearticle",
                           "sp_helpreplicationoption",
                           "sp_changedistpublisher",
                           "sp_helpsubscriberinfo",
                           "sp_changedistributiondb",
                           "sp_helpsubscription",
                           "sp_changedistributor_password",
                           "sp_helpsubscription_properties",
                           "sp_changedistributor_property",
                           "sp_ivindexhasnullcols",
                           "sp_changemergearticle",
                           "sp_link_publication",
                           "sp_changemergefilter",
                           "sp_marksubscriptionvalidation",
                           "xp_test_mapi_profile",
                           "sp_changemergepublication",
                           "sp_mergearticlecolumn",
                           "sp_changemergepullsubscription",
                           "sp_mergecleanupmetadata",
                           "sp_changemergesubscription",
                           "sp_mergedummyupdate",
                           "sp_changepublication",
                           "sp_mergesubscription_cleanup",
                           "sp_gettypestring",
                           "sp_changesubscriber",
                           "sp_publication_validation",
                           "sp_changesubscriber_schedule",
                           "sp_refreshsubscriptions",
                           "xp_get_mapi_profiles",
                           "sp_changesubscriptiondtsinfo",
                           "sp_reinitmergepullsubscription",
                           "sp_changesubstatus",
                           "sp_reinitmergesubscription",
                           "sp_change_subscription_properties",
                           "sp_reinitpullsubscription",
                           "sp_check_for_sync_trigger",
                           "sp_reinitsubscription",
                           "sp_copymergesnapshot",
                           "sp_removedbreplication",
                           "sp_copysnapshot",
                           "sp_repladdcolumn",
                           "sp_copysubscription",
                           "sp_replcmds",
                           "sp_deletemergeconflictrow",
                           "sp_replcounters",
                           "sp_disableagentoffload",
                           "sp_repldone",
                           "sp_drop_agent_parameter",
                           "sp_repldropcolumn",
                           "sp_drop_agent_profile",
                           "sp_replflush",
                           "sp_droparticle",
                           "sp_replicationdboption",
                           "sp_dropanonymouseagent",
                           "sp_replication_agent_checkup",
                           "sp_dropdistpublisher",
                           "sp_replqueuemonitor",
                           "sp_dropdistributiondb",
                           "sp_replsetoriginator",
                           "sp_dropmergealternatepublisher",
                           "sp_replshowcmds",
                           "sp_dropdistributor",
                           "sp_repltrans",
                           "sp_dropmergearticle",
                           "sp_restoredbreplication",
                           "sp_dropmergefilter",
                           "sp_resyncmergesubscription",
                           "sp_revoke_publication_access",
                           "sp_dropmergepublication",
                           "sp_scriptsubconflicttable",
                           "sp_dropmergepullsubscription",
                           "sp_script_synctran_commands",
                           "sp_setreplfailovermode",
                           "sp_dropmergesubscription",
                           "sp_showrowreplicainfo",
                           "sp_droppublication",
                           "sp_subscription_cleanup",
                           "sp_droppullsubscription",
                           "sp_table_validation",
                           "sp_dropsubscriber",
                           "sp_update_agent_profile",
                           "sp_dropsubscription",
                           "sp_validatemergepublication",
                           "sp_dsninfo",
                           "sp_validatemergesubscription",
                           "sp_dumpparamcmd",
                           "sp_vupgrade_replication",
                           "sp_addalias",
                           "sp_droprolemember",
                           "sp_addapprole",
                           "sp_dropserver",
                           "sp_addgroup",
                           "sp_dropsrvrolemember",
                           "sp_addlinkedsrvlogin",
                           "sp_dropuser",
                           "sp_addlogin",
                           "sp_grantdbaccess",
                           "sp_addremotelogin",
                           "sp_grantlogin",
                           "sp_addrole",
                           "sp_helpdbfixedrole",
                           "sp_addrolemember",
                           "sp_helpgroup",
                           "sp_addserver",
                           "sp_helplinkedsrvlogin",
                           "sp_addsrvrolemember",
                           "sp_helplogins",
                           "sp_adduser",
                           "sp_helpntgroup",
                           "sp_approlepassword",
                           "sp_helpremotelogin",
                           "sp_changedbowner",
                           "sp_helprole",
                           "sp_changegroup",
                           "sp_helprolemember",
                           "sp_changeobjectowner",
                           "sp_helprotect",
                           "sp_change_users_login",
                           "sp_helpsrvrole",
                           "sp_dbfixedrolepermission",
                           "sp_helpsrvrolemember",
                           "sp_defaultdb",
                           "sp_helpuser",
                           "sp_defaultlanguage",
                           "sp_MShasdbaccess",
                           "sp_denylogin",
                           "sp_password",
                           "sp_dropalias",
                           "sp_remoteoption",
                           "sp_dropapprole",
                           "sp_revokedbaccess",
                           "sp_dropgroup",
                           "sp_revokelogin",
                           "sp_droplinkedsrvlogin",
                           "sp_setapprole",
                           "sp_droplogin",
                           "sp_srvrolepermission",
                           "sp_dropremotelogin",
                           "sp_validatelogins",
                           "sp_droprole",
                           "sp_processmail",
                           "xp_sendmail",
                           "xp_deletemail",
                           "xp_startmail",
                           "xp_findnextmsg",
                           "xp_stopmail",
                           "xp_msnt2000",
                           "xp_readmail",
                           "sp_trace_create",
                           "sp_trace_setfilter",
                           "sp_trace_generateevent",
                           "sp_trace_setstatus",
                           "xp_replproberemsrv",
                           "sp_trace_setevent",
                           "sp_add_alert",
                           "sp_help_jobhistory",
                           "sp_add_category",
                           "sp_help_jobschedule",
                           "sp_add_job",
                           "sp_help_jobserver",
                           "sp_add_jobschedule",
                           "sp_help_jobstep",
                           "sp_add_jobserver",
                           "sp_help_notification",
                           "sp_add_jobstep",
                           "sp_help_operator",
                           "sp_add_notification",
                           "sp_help_targetserver",
                           "sp_add_operator",
                           "sp_help_targetservergroup",
                           "sp_add_targetservergroup",
                           "sp_helptask",
                           "sp_add_targetsvrgrp_member",
                           "sp_manage_jobs_by_login",
                           "sp_addtask",
                           "sp_msx_defect",
                           "sp_apply_job_to_targets",
                           "sp_msx_enlist",
                           "sp_delete_alert",
                           "sp_post_msx_operation",
                           "sp_delete_category",
                           "sp_purgehistory",
                           "sp_delete_job",
                           "sp_purge_jobhistory",
                           "sp_delete_jobschedule",
                           "sp_reassigntask",
                           "sp_delete_jobserver",
                           "sp_remove_job_from_targets",
                           "sp_delete_jobstep",
                           "sp_resync_targetserver",
                           "sp_delete_notification",
                           "sp_start_job",
                           "sp_delete_operator",
                           "sp_stop_job",
                           "sp_delete_targetserver",
                           "sp_update_alert",
                           "sp_delete_targetservergroup",
                           "sp_update_category",
                           "sp_delete_targetsvrgrp_member",
                           "sp_update_job",
                           "sp_droptask",
                           "sp_update_jobschedule",
                           "sp_help_alert",
                           "sp_update_jobstep",
                           "sp_help_category",
                           "sp_update_notification",
                           "sp_help_downloadlist",
                           "sp_update_operator",
                           "sp_helphistory",
                           "sp_update_targetservergroup",
                           "sp_help_job",
                           "sp_updatetask",
                           "xp_sqlagent_proxy_account",
                           "xp_msx_enlist",
                           "sp_objectfilegroup",
                           "sp_add_data_file_recover_suspect_db",
                           "sp_helpconstraint",
                           "sp_addextendedproc",
                           "sp_helpdb",
                           "sp_addextendedproperty",
                           "sp_helpdevice",
                           "sp_add_log_file_recover_suspect_db",
                           "sp_helpextendedproc",
                           "sp_addmessage",
                           "sp_helpfile",
                           "sp_addtype",
                           "sp_helpfilegroup",
                           "sp_sdidebug",
                           "sp_addumpdevice",
                           "sp_helpindex",
                           "sp_altermessage",
                           "sp_helplanguage",
                           "sp_autostats",
                           "sp_helpserver",
                           "sp_attach_db",
                           "sp_helpsort",
                           "xp_mslocalsystem",
                           "sp_attach_single_file_db",
                           "sp_helpstats",
                           "sp_bindefault",
                           "sp_helptext",
                           "sp_bindrule",
                           "sp_helptrigger",
                           "sp_bindsession",
                           "sp_indexoption",
                           "sp_certify_removable",
                           "sp_invalidate_textptr",
                           "sp_configure",
                           "sp_lock",
                           "sp_create_removable",
                           "sp_monitor",
                           "sp_createstats",
                           "sp_procoption",
                           "sp_cycle_errorlog",
                           "sp_recompile",
                           "sp_datatype_info",
                           "sp_refreshview",
                           "sp_dbcmptlevel",
                           "sp_releaseapplock",
                           "sp_dboption",
                           "sp_rename",
                           "xp_repl_help_connect",
                           "sp_dbremove",
                           "sp_renamedb",
                           "sp_delete_backuphistory",
                           "sp_resetstatus",
                           "sp_depends",
                           "sp_serveroption",
                           "sp_detach_db",
                           "sp_setnetname",
                           "xp_isntadmin",
                           "sp_dropdevice",
                           "sp_settriggerorder",
                           "sp_dropextendedproc",
                           "sp_spaceused",
                           "sp_dropextendedproperty",
                           "sp_tableoption",
                           "xp_repl_convert_encrypt",
                           "sp_dropmessage",
                           "sp_unbindefault",
                           "sp_droptype",
                           "sp_unbindrule",
                           "sp_executesql",
                           "sp_updateextendedproperty",
                           "sp_getapplock",
                           "sp_updatestats",
                           "sp_getbindtoken",
                           "sp_validname",
                           "sp_help",
                           "sp_who",
                           "sp_dropwebtask",
                           "sp_makewebtask",
                           "sp_enumcodepages",
                           "sp_runwebtask",
                           "sp_xml_preparedocument",
                           "sp_xml_removedocument",
                           "xp_cmdshell",
                           "xp_logininfo",
                           "xp_enumgroups",
                           "xp_msver",
                           "xp_findnextmsg",
                           "xp_revokelogin",
                           "xp_grantlogin",
                           "xp_sprintf",
                           "xp_logevent",
                           "xp_sqlmaint",
                           "xp_regread",
                           "xp_loginconfig",
                           "xp_sscanf",
                           "sp_cursor",
                           "sp_cursorclose",
                           "sp_cursorexecute",
                           "sp_cursorfetch",
                           "sp_cursoropen",
                           "sp_cursoroption",
                           "xp_enum_oledb_providers",
                           "sp_cursorprepare",
                           "sp_cursorunprepare",
                           "sp_execute",
                           "sp_prepare",
                           "sp_unprepare",
                           "fn_helpcollations",
                           "fn_listextendedproperty",
                           "fn_servershareddrives",
                           "fn_trace_geteventinfo",
                           "fn_trace_getfilterinfo",
                           "fn_trace_getinfo",
                           "fn_trace_gettable",
                           "fn_virtualfilestats",
                           "fn_virtualservernodes",
                           "fn_get_sql",
                           "xp_get_tape_devices",
                           "xp_trace",
                           "xp_srv_paraminfo_sample",
                           "xp_sqlagent_msx_account",
                           "xp_trace_addnewqueue",
                           "xp_trace_generate_event",
                           "xp_updateftssqlaccount",
                           "xp_varbintohexstr",
                           "xp_unpackcab",
                           "xp_instance_regdeletekey",
                           "xp_getprotocoldllinfo",
                           "xp_readerrorlog",
                           "xp_enumerrorlogs",
                           "xp_getfiledetails",
                           "xp_servicecontrol",
                           "xp_availablemedia",
                           "xp_dirtree",
                           "xp_eventlog",
                           "xp_fixeddrives",
                           "xp_subdirs",
                           "xp_getnetname",
                           "sp_ismbcsleadbyte",
                           "sp_getmbcscharlen",
                           "xp_sqlagent_monitor",
                           "xp_sqlagent_notify",
                           "xp_sqlagent_enum_jobs",
                           "xp_sqlagent_is_starting",
                           "xp_sqlagent_param",
                           "xp_enum_activescriptengines",
                           "xp_fileexist",
                           "xp_get_mapi_default_profile",
                           "sp_msgetversion",
                           "xp_msplatform",
                           "xp_msfulltext",
                           "xp_ntsec_enumdomains",
                           "sp_replpostcmd",
                           "sp_replpostschema",
                           "sp_replupdateschema",
                           "xp_prop_oledb_provider",
                           "sp_replsetsyncstatus",
                           "xp_dsninfo",
                           "xp_enumdsn",
                           "sp_createorphan",
                           "xp_unc_to_drive",
                           "xp_oledbinfo",
                           "sp_droporphans",
                           "xp_repl_encrypt",
                           "xp_msadenabled",
                           "xp_msadsireg",
                           "xp_msadsiobjreg",
                           "xp_msadsiobjregdb",
                           "xp_userlock",
                           "sp_prepexec",
                           "sp_prepexecrpc",
                           "xp_setsqlsecurity",
                           "sp_cursorprepexec",
                           "xp_mergexpusage",
                           "xp_showlineage",
                           "sp_reset_connection",
                           "xp_mergelineages",
                           "sp_getschemalock",
                           "xp_mapdown_bitmap",
                           "sp_releaseschemalock",
                           "xp_orbitmap",
                           "sp_resyncprepare",
                           "xp_proxiedmetadata",
                           "sp_resyncexecute",
                           "xp_showcolv",
                           "sp_resyncexecutesql",
                           "sp_resyncuniquetable",
                           "xp_displayparamstmt",
                           "xp_printstatements",
                           "xp_createprivatequeue",
                           "xp_deleteprivatequeue",
                           "sp_replsendtoqueue",
                           "sp_replwritetovarbin",
                           "xp_resetqueue",
                           "xp_peekqueue",
                           "xp_controlqueueservice",
                           "xp_displayqueuemesgs",
                           "xp_decodequeuecmd",
                           "xp_readpkfromqueue",
                           "xp_readpkfromvarbin",
                           "xp_makecab",
                           "sp_fulltext_getdata",
                           "xp_makewebtask",
                           "xp_dropwebtask",
                           "xp_runwebtask",
                           "xp_cleanupwebtask",
                           "xp_enumcodepages",
                           "xp_convertwebtask",
                           "xp_readwebtask",
                           "xp_qv",
                           "xp_regwrite",
                           "xp_regdeletevalue",
                           "xp_regaddmultistring",
                           "xp_regremovemultistring",
                           "xp_regenumkeys",
                           "xp_regenumvalues",
                           "xp_regdeletekey",
                           "xp_instance_regread",
                           "xp_instance_regwrite",
                           "xp_instance_regdeletevalue",
                           "xp_instance_regaddmultistring",
                           "xp_instance_regremovemultistring",
                           "xp_instance_regenumkeys",
                           "xp_instance_regenumvalues",
                           "fn_varbintohexsubstring",
                           "fn_updateparameterwithargument",
                           "fn_repluniquename",
                           "fn_replgetagentcommandlinefromjobid",
                           "fn_sqlvarbasetostr",
                           "fn_varbintohexstr",
                           "fn_mssharedversion",
                           "fn_msgensqescstr",
                           "fn_serverid",
                           "fn_msfulltext",
                           "fn_isreplmergeagent",
                           "fn_dblog",
                           "fn_getpersistedservernamecasevariation",
                           "fn_replgetbinary8lodword",
                           "fn_replprepadbinary8",
                           "fn_replmakestringliteral",
                           "fn_replquotename",
                           "fn_chariswhitespace",
                           "fn_generateparameterpattern",
                           "fn_skipparameterargument",
                           "fn_removeparameterwithargument",
                           "sp_helpsql",
                           "sp_msgettools_path",
                           "sp_scriptupdproc",
                           "sp_check_publication_access",
                           "sp_msregistersubscription",
                           "sp_replicationoption",
                           "sp_ms_upd_sysobj_category",
                           "sp_scriptmappedupdproc",
                           "sp_msget_agent_names",
                           "sp_msunregistersubscription",
                           "sp_mscleanup_conflict",
                           "sp_db_upgrade",
                           "sp_msinit_replication_perfmon",
                           "sp_mssubscription_enabled_for_syncmgr",
                           "sp_msgetreplnick",
                           "sp_scriptxupdproc",
                           "sp_readerrorlog",
                           "sp_msrepl_startup",
                           "sp_msget_jobstate",
                           "sp_msreplcheck_publish",
                           "sp_mshelpmergeconflictcounts",
                           "sp_msscriptmvastablenci",
                           "sp_msflush_access_cache",
                           "sp_msscript_pkvar_assignment",
                           "sp_mslocktable",
                           "sp_mshelpmergeconflictpublications",
                           "sp_msscriptmvastablepkc",
                           "sp_enumerrorlogs",
                           "sp_msreinit_failed_subscriptions",
                           "sp_msget_publication_from_taskname",
                           "sp_msenumcolumns",
                           "sp_msclearcolumnbit",
                           "sp_msscriptmvastableidx",
                           "sp_add_datatype_mapping",
                           "sp_msacquireheadofqueuelock",
                           "sp_mssetaccesslist",
                           "sp_msscriptmvastable",
                           "sp_msrepl_gettype_mappings",
                           "sp_msacquireslotlock",
                           "sp_msreplcheck_pull",
                           "sp_fetchshowcmdsinput",
                           "sp_help_datatype_mapping",
                           "sp_msreleaseslotlock",
                           "sp_remove_tempdb_file",
                           "sp_msreplcheck_connection",
                           "sp_msfix_6x_tasks",
                           "sp_msrepl_check_server",
                           "sp_mshelpconflictpublications",
                           "sp_msreset_synctran_bit",
                           "sp_msreplcheck_qv",
                           "sp_eventlog",
                           "sp_msenum_replsqlqueues",
                           "sp_add_file_recover_suspect_db",
                           "sp_replproberemoteserver",
                           "sp_msenum_replqueues",
                           "sp_dropanonymousagent",
                           "sp_mscleanupmergepublisher",
                           "sp_msreplicationcompatlevel",
                           "sp_msaddpubtocontents",
                           "sp_replrestart",
                           "sp_mscleanupdynsnapshotvws",
                           "sp_mshelp_identity_property",
                           "sp_msget_subtypedatasrc",
                           "sp_mspub_adjust_identity",
                           "sp_mscleanupmergepublisherdb",
                           "sp_mscopysnapshot",
                           "sp_sqlexec",
                           "sp_msgenreplnickname",
                           "sp_mshelp_replication_table",
                           "sp_msmergesubscribedb",
                           "sp_mscopyscriptfile",
                           "sp_msenumallsubscriptions",
                           "sp_msdrop_6x_replication_agent",
                           "sp_msrepl_validate_dts_package",
                           "sp_msenumsubscriptions",
                           "sp_mscomputemergearticlescreationorder",
                           "sp_msreinit_article",
                           "sp_msget_load_hint",
                           "sp_who2",
                           "sp_msenumallpublications",
                           "sp_mscomputemergeunresolvedrefs",
                           "sp_mscomputearticlescreationorder",
                           "sp_replincrementlsn",
                           "sp_check_removable",
                           "sp_msenumtranpublications",
                           "sp_mscheckmergereplication",
                           "sp_mscomputeunresolvedrefs",
                           "sp_replpostsyncstatus",
                           "sp_msverifytranfilter",
                           "sp_msenummergepublications",
                           "sp_msgetpubinfo",
                           "sp_mshelptranconflictpublications",
                           "ms_sqlctrs_users",
                           "sp_msenum3rdpartypublications",
                           "sp_msaddmergedynamicsnapshotjob",
                           "sp_mshelptranconflictcounts",
                           "sp_msenumthirdpartypublicationvendornames",
                           "sp_msdropmergedynamicsnapshotjob",
                           "sp_msgettranconflictrow",
                           "sp_msagent_access_check",
                           "sp_mshelpmergedynamicsnapshotjob",
                           "sp_msgettrancftsrcrow",
                           "sp_msremove_userscript",
                           "sp_msdeletetranconflictrow",
                           "sp_msupdatesharedagentproperties",
                           "sp_msdrop_rlrecon",
                           "sp_msexternalfkreferences",
                           "sp_msfetchidentityrange",
                           "sp_msgetarticlereinitvalue",
                           "sp_fixindex",
                           "sp_msfixupdistributorinfo",
                           "sp_mscheckidentityrange",
                           "sp_msispkupdateinconflict",
                           "sp_msfixupdistributorsecurity",
                           "sp_mshelpmergeidentity",
                           "sp_tableswc",
                           "sp_msrestore_sub_merge",
                           "sp_msfixupftpinfo",
                           "sp_mshelpmergearticles",
                           "sp_enum_oledb_providers",
                           "sp_msrestore_sub_tran",
                           "sp_validatepropertyinputs",
                           "sp_msfixupaltsnapshotfolder",
                           "sp_mshelpmergeschemaarticles",
                           "sp_columns_ex",
                           "sp_msrestore_sub",
                           "sp_msfixupworkingdirectory",
                           "sp_mscreateretry",
                           "sp_prop_oledb_provider",
                           "sp_validatemergepullsubscription",
                           "sp_msfixupuseftp",
                           "sp_msdropretry",
                           "sp_replsqlqgetrows",
                           "sp_msprepare_sub_for_detach",
                           "sp_msfixupagentoffloadinfo",
                           "sp_msdroptemptable",
                           "sp_mssub_check_identity",
                           "sp_msfixupsharedagentproperties",
                           "sp_mschangearticleresolver",
                           "sp_mspost_auto_proc",
                           "sp_mssub_cleanup_orphans",
                           "sp_msenumretries",
                           "sp_msrepl_schema",
                           "sp_mssub_cleanup_prop_table",
                           "sp_msdeleteretry",
                           "sp_msreplupdateschema",
                           "sp_msreseed",
                           "sp_msaddlogin_implicit_ntlogin",
                           "sp_msdeletepushagent",
                           "sp_msdefer_check",
                           "sp_mssub_set_identity",
                           "sp_msget_pullsubsagent_owner",
                           "sp_msgetonerow",
                           "sp_msreenable_check",
                           "sp_ddopen",
                           "sp_msinstance_qv",
                           "sp_msuplineageversion",
                           "sp_msdrop_repltran",
                           "sp_msget_shared_agent",
                           "sp_msgetlastrecgen",
                           "sp_ms_marksystemobject",
                           "sp_mstable_has_unique_index",
                           "sp_msgetlastsentgen",
                           "sp_linkedservers_rowset",
                           "sp_msprep_exclusive",
                           "sp_msdrop_pub_tables",
                           "sp_msrepl_backup_start",
                           "sp_verify_publication",
                           "sp_msarticlecolstatus",
                           "sp_msrepl_backup_complete",
                           "sp_mschange_retention",
                           "sp_msgetlastsentrecgens",
                           "sp_msarticlecol",
                           "sp_add_server_sortinfo",
                           "sp_msadd_compensating_cmd",
                           "sp_mschange_priority",
                           "sp_msdummyupdate",
                           "sp_mscreate_pub_tables",
                           "sp_add_server_sortinfo75",
                           "sp_mssetlastrecgen",
                           "sp_msobjectprivs",
                           "sp_mssetfilterparent",
                           "sp_mssetlastsentgen",
                           "sp_activedirectory_start",
                           "sp_msdoesfilterhaveparent",
                           "sp_catalogs_rowset",
                           "sp_msenumgenerations",
                           "sp_mssetfilteredstatus",
                           "sp_msget_setup_paths",
                           "sp_msget_mergepullsubsagent_owner",
                           "sp_mscheckexistsgeneration",
                           "sp_msdrop_rlcore",
                           "sp_msretrieve_publication",
                           "sp_column_privileges_rowset",
                           "sp_msadduser_implicit_ntlogin",
                           "sp_msremoveoffloadparameter",
                           "sp_mschecksnapshotstatus",
                           "sp_msguidtostr",
                           "sp_msget_current_activity",
                           "sp_msreplsup_table_has_pk",
                           "sp_msaddoffloadparameter",
                           "sp_mscheck_uid_owns_anything",
                           "sp_replsync",
                           "sp_msenumreplicas",
                           "sp_msobjsearch",
                           "sp_msreplraiserror",
                           "sp_msgetconflicttablename",
                           "sp_msset_current_activity",
                           "sp_msuniqueobjectname",
                           "sp_msenumpartialchanges",
                           "sp_mssetserverproperties",
                           "sp_msenumpartialdeletes",
                           "sp_msenumdeletesmetadata",
                           "sp_changesubscription",
                           "sp_columns_rowset",
                           "sp_msupgradeconflicttable",
                           "sp_msuniquetempname",
                           "sp_mssendtosqlqueue",
                           "sp_msenumchanges",
                           "sp_check_sync_trigger",
                           "sp_mssetalertinfo",
                           "sp_msuniquecolname",
                           "sp_msaddguidcolumn",
                           "sp_check_constraints_rowset",
                           "sp_mshelpcolumns",
                           "sp_msestimatemergesnapshotworkload",
                           "sp_mshelptype",
                           "sp_mspad_command",
                           "sp_mshelpindex",
                           "sp_msprepare_mergearticle",
                           "sp_msget_map_position",
                           "sp_msmergeupdatelastsyncinfo",
                           "sp_msgetmetadatabatch",
                           "sp_msestimatesnapshotworkload",
                           "sp_msinsertgenhistory",
                           "sp_msinitdynamicsubscriber",
                           "sp_foreign_keys_rowset",
                           "sp_check_constbytable_rowset",
                           "sp_msflush_command",
                           "sp_msgetrowmetadata",
                           "sp_msgetcolumnlist",
                           "sp_msis_col_replicated",
                           "sp_msdropfkreferencingarticle",
                           "sp_msget_colinfo",
                           "sp_msaddguidindex",
                           "sp_msdependencies",
                           "sp_msget_col_position",
                           "sp_mssetrowmetadata",
                           "sp_msrefcnt",
                           "sp_mstablespace",
                           "sp_msgentablenickname",
                           "sp_msindexspace",
                           "sp_provider_types_rowset",
                           "sp_msget_type",
                           "sp_msupdategenhistory",
                           "sp_mstablenickname",
                           "sp_mstablerefs",
                           "sp_indexes_rowset",
                           "sp_msscript_where_clause",
                           "sp_mslocalizeinterruptedgenerations",
                           "sp_mstablenamefromnick",
                           "sp_mstablekeys",
                           "sp_msscript_params",
                           "sp_msenumschemachange",
                           "sp_mstablechecks",
                           "sp_msscript_article_view",
                           "sp_primary_keys_rowset",
                           "sp_mssetcontext_replagent",
                           "sp_msscript_procbodystart",
                           "sp_msenumschemachange_70",
                           "sp_mssettopology",
                           "sp_msscript_begintrig1",
                           "sp_msenumschemachange_80",
                           "sp_user_counter1",
                           "sp_msmakegeneration",
                           "sp_msmatchkey",
                           "sp_msaddexecarticle",
                           "sp_msdrop_replcom",
                           "sp_msscript_begintrig2",
                           "sp_user_counter2",
                           "sp_msfixlineageversions",
                           "sp_msforeach_worker",
                           "sp_msaddschemaarticle",
                           "sp_mscreate_distributor_tables",
                           "sp_msupdateschemachange",
                           "sp_msscript_endtrig",
                           "sp_user_counter3",
                           "sp_msaddupdatetrigger",
                           "sp_helppublicationsync",
                           "sp_msforeachdb",
                           "sp_msscript_trigger_variables",
                           "sp_user_counter4",
                           "sp_msremove_mergereplcommand",
                           "sp_msaddmergetriggers",
                           "sp_msforeachtable",
                           "sp_msgettranconflictname",
                           "sp_procedure_params_rowset",
                           "sp_msifexistsremotelogin",
                           "sp_msscript_trigger_assignment",
                           "sp_msadd_mergereplcommand",
                           "sp_user_counter5",
                           "sp_mschangeobjectowner",
                           "sp_msloginmappings",
                           "sp_msmaketrancftproc",
                           "sp_msscript_trigger_fetch_statement",
                           "sp_mssetreplicainfo",
                           "sp_user_counter6",
                           "sp_mshelpdestowner",
                           "sp_mscleanuptask",
                           "sp_msuniquename",
                           "sp_msreplrole",
                           "sp_check_removable_sysusers",
                           "sp_msscript_trigger_exec_rpc",
                           "sp_mssetreplicastatus",
                           "sp_user_counter7",
                           "sp_msfillupmissingcols",
                           "sp_mskilldb",
                           "sp_procedures_rowset",
                           "sp_helpreplicationdb",
                           "sp_msscript_trigger_update_checks",
                           "sp_mscreateglobalreplica",
                           "sp_msmaptype",
                           "sp_user_counter8",
                           "sp_mschangeschemaarticle",
                           "sp_mshelpobjectpublications",
                           "sp_msscript_trigger_updates",
                           "sp_mssetconflictscript",
                           "sp_user_counter9",
                           "sp_msquerysubtype",
                           "sp_schemata_rowset",
                           "sp_mssqldmo80_version",
                           "sp_msscript_trigger_version_updates",
                           "sp_mssetconflicttable",
                           "sp_user_counter10",
                           "sp_mssqldmo70_version",
                           "sp_msscript_singlerow_trigger",
                           "sp_msmakeconflictinsertproc",
                           "sp_blockcnt",
                           "sp_mssqlole65_version",
                           "sp_statistics_rowset",
                           "sp_msscript_multirow_trigger",
                           "sp_mssqlole_version",
                           "sp_tempdbspace",
                           "sp_msmaketempinsertproc",
                           "sp_subscribe",
                           "sp_replica",
                           "sp_msscriptdb_worker",
                           "sp_unsubscribe",
                           "sp_enumoledbdatasources",
                           "sp_msget_synctran_column",
                           "sp_msinsertdeleteconflict",
                           "sp_msscript_sync_upd_trig",
                           "sp_tables_rowset",
                           "sp_msscript_sync_ins_trig",
                           "sp_msgetconflictinsertproc",
                           "sp_msscriptdatabase",
                           "xp_execresultset",
                           "sp_msscript_sync_del_trig",
                           "sp_mscheckmetadatamatch",
                           "sp_fallback_ms_sel_fb_svr",
                           "sp_msdbuseraccess",
                           "sp_msdelrow",
                           "sp_addpublisher",
                           "sp_msdrop_rladmin",
                           "sp_msdbuserpriv",
                           "sp_mspublishdb",
                           "sp_tables_info_rowset",
                           "sp_addqueued_artinfo",
                           "sp_validlang",
                           "sp_mssetartprocs",
                           "sp_msaddmergepub_snapshot",
                           "sp_mshelpfulltextindex",
                           "sp_msactivate_auto_sub",
                           "sp_msmakesystableviews",
                           "sp_msdropmergepub_snapshot",
                           "sp_mshelpfulltextscript",
                           "sp_msget_synctran_commands",
                           "sp_table_constraints_rowset",
                           "sp_msgetchangecount",
                           "sp_mscheckatpublisher",
                           "sp_msbelongs",
                           "sp_msaddmergeschemaarticle",
                           "sp_msexpandbelongs",
                           "sp_msgetserverproperties",
                           "sp_msaddpub_snapshot",
                           "sp_table_privileges_rowset",
                           "sp_distcounters",
                           "sp_droppublisher",
                           "sp_helpallowmerge_publication",
                           "sp_publishdb",
                           "sp_msis_pk_col",
                           "sp_mscheck_agent_instance",
                           "sp_msexpandnotbelongs",
                           "sp_mschangemergeschemaarticle",
                           "sp_mssharedfixeddisk",
                           "sp_msmark_proc_norepl",
                           "sp_table_statistics_rowset",
                           "sp_msbumpupcomplevel",
                           "sp_mssetupbelongs_withoutviewproc",
                           "sp_msfilterclause",
                           "sp_msdrop_expired_subscription",
                           "sp_mscleanupforpullreinit",
                           "sp_mssetupnotbelongs",
                           "sp_msadjustmergeidentity",
                           "sp_msgetalertinfo",
                           "sp_msscript_validate_subscription",
                           "sp_mspublicationcleanup",
                           "sp_mssetupworktables",
                           "sp_msvalidate_subscription",
                           "sp_oledb_column_constraints",
                           "sp_mscreate_dist_tables",
                           "sp_checknames",
                           "sp_cleanupdbreplication",
                           "sp_mssetupbelongs",
                           "sp_msdroparticleconstraints",
                           "sp_oledb_deflang",
                           "sp_msscript_insert_statement",
                           "sp_msarticlecleanup",
                           "sp_msaddinitialarticle",
                           "sp_msacquireserverresourcefordynamicsnapshot",
                           "sp_oledb_indexinfo",
                           "sp_msadd_distributor_alerts_and_responses",
                           "sp_msdroparticleprocs",
                           "sp_msaddinitialschemaarticle",
                           "sp_msscript_insert_subwins",
                           "sp_oledb_ro_usrname",
                           "sp_msdrop_distributor_alerts_and_responses",
                           "sp_msdroparticletriggers",
                           "sp_msaddinitialpublication",
                           "sp_msis_identity_insert",
                           "sp_msaddinitialsubscription",
                           "sp_msscript_compensating_send",
                           "sp_helpdistributor_properties",
                           "sp_tablecollations",
                           "sp_msexclause",
                           "sp_oledb_defdb",
                           "sp_msmakearticleprocs",
                           "sp_msgettranlastupdatedtime",
                           "sp_oledb_database",
                           "sp_msupdatesysmergearticles",
                           "sp_msgetmergelastupdatedtime",
                           "sp_msscript_insert_pubwins",
                           "sp_oledb_language",
                           "sp_msrepl_addrolemember",
                           "sp_msgetlastupdatedtime",
                           "sp_msscript_update_statement",
                           "sp_msrepl_droprolemember",
                           "sp_msgetcolordinalfromcolname",
                           "sp_msreinitmergepublication",
                           "sp_msinsertbeforeimageclause",
                           "sp_diskdefault",
                           "sp_bcp_dbcmptlevel",
                           "sp_removesrvreplication",
                           "sp_msreinit_hub",
                           "sp_msscript_update_subwins",
                           "sp_mspublicationview",
                           "sp_msscript_update_pubwins",
                           "sp_msmakeupdateproc",
                           "sp_msscript_delete_statement",
                           "sp_trace_getdata",
                           "sp_vupgrade_subscription_databases",
                           "sp_msmakeselectproc",
                           "sp_msretrieve_mergepublication",
                           "sp_msscript_delete_subwins",
                           "sp_mscopyregvalue",
                           "sp_msdropconstraints",
                           "sp_vupgrade_registry",
                           "sp_logdevice",
                           "sp_msrepl_linkedservers_rowset",
                           "sp_scriptxdelproc",
                           "sp_mscleanup_conflict_table",
                           "sp_mscheck_subscription",
                           "sp_msdropdynsnapshotvws",
                           "sp_scriptupdateparams",
                           "sp_scriptdelproc",
                           "sp_msadd_repl_job",
                           "sp_msmakedynsnapshotvws",
                           "sp_msretrieve_publication_attributes",
                           "sp_scriptinsproc",
                           "sp_oledbinfo",
                           "sp_msupg_upgradecatalog",
                           "sp_msgetreplicainfo",
                           "sp_msdelgenzero",
                           "sp_msunc_to_drive",
                           "sp_msget_oledbinfo",
                           "sp_script_reconciliation_xdelproc",
                           "sp_msupg_recreatesystemviews",
                           "sp_msaddanonymousreplica",
                           "sp_msgettablecontents",
                           "sp_ms_replication_installed",
                           "sp_script_reconciliation_delproc",
                           "sp_msupg_createcatalogcomputedcols",
                           "sp_msmarkschemaobject",
                           "sp_msalreadyhavegeneration",
                           "sp_msmakectsview",
                           "sp_mshelp_replication_status",
                           "sp_cleanupwebtask",
                           "sp_msmergepublishdb",
                           "sp_msinsertschemachange",
                           "sp_msreplcheckoffloadserver",
                           "sp_msscript_compensating_insert",
                           "sp_msvalidatearticle",
                           "sp_convertwebtasks",
                           "sp_generate_agent_parameter",
                           "sp_readwebtask",
                           "sp_helplog",
                           "sp_vupgrade_subscription_tables",
                           "sp_msgetviewcolumnlist",
                           "sp_msscript_delete_pubwins",
                           "sp_vupgrade_mergetables",
                           "sp_msget_file_existence",
                           "sp_mshelpvalidationdate",
                           "sp_msscript_beginproc",
                           "sp_vupgrade_subpass",
                           "sp_mssubscriptionvalidated",
                           "sp_msrepl_isdbowner",
                           "sp_msscript_security",
                           "sp_msscript_endproc",
                           "sp_vupgrade_mssubscription_properties",
                           "sp_msdroparticletombstones",
                           "sp_vupgrade_publisher",
                           "sp_vupgrade_syscol_status",
                           "sp_msproxiedmetadata",
                           "sp_msget_qualified_name",
                           "sp_msupdate_agenttype_default",
                           "sp_mstable_not_modifiable",
                           "sp_vupgrade_distdb",
                           "sp_mscontractsubsnb",
                           "sp_msdrop_object",
                           "sp_msscript_executionmode_stmt",
                           "sp_msdelsubrows",
                           "sp_msvalidate_agent_parameter",
                           "sp_mshelp_distdb",
                           "sp_msexpandsubsnb",
                           "sp_isarticlecolbitset",
                           "sp_msscript_sync_ins_proc",
                           "sp_getarticlepkcolbitmap",
                           "sp_msscript_sync_upd_proc",
                           "sp_msmakejoinfilter",
                           "sp_msdrop_mergesystables",
                           "sp_mshelpcreatebeforetable",
                           "sp_vupgrade_publisherdb",
                           "sp_msdelsubrowsbatch",
                           "sp_mssubst_filter_name",
                           "sp_msscript_dri",
                           "sp_msscript_sync_del_proc",
                           "sp_vupgrade_replmsdb",
                           "sp_mssubst_filter_names",
                           "sp_msenumpubreferences",
                           "sp_msscript_pub_upd_trig",
                           "sp_msmakeviewproc",
                           "sp_msreplcheck_name",
                           "sp_msupg_removesystemcomputedcolumns",
                           "sp_msgettypestringudt",
                           "sp_mshelpalterbeforetable",
                           "sp_mscreate_replication_status_table",
                           "sp_mssubsetpublication",
                           "sp_msmakeconflicttable",
                           "sp_msget_publisher_rpc",
                           "sp_mscreatebeforetable",
                           "sp_mscheckvalidsystables",
                           "sp_msindexcolfrombin",
                           "sp_msgen_sync_tran_procs",
                           "sp_mstestbit",
                           "sp_msupdate_replication_status",
                           "sp_msreset_queue",
                           "sp_mscreate_mergesystables",
                           "sp_msmakeexpandproc",
                           "sp_msenum_misc_agents",
                           "sp_msreset_queued_reinit",
                           "sp_msgetbeforetableinsert",
                           "sp_mssetbit",
                           "sp_msdrop_expired_mergesubscription",
                           "sp_msload_replication_status",
                           "sp_msinit_subscription_agent",
                           "sp_mscleanup_metadata",
                           "sp_msareallcolumnscomputed",
                           "sp_msupdatelastsyncinfo",
                           "sp_msreplcheck_permission",
                           "sp_msinsertcontents",
                           "sp_msget_attach_state",
                           "sp_msinserterrorlineage",
                           "sp_msupdatecontents",
                           "sp_msenum_replication_agents",
                           "sp_msreset_attach_state",
                           "sp_msevalsubscriberinfo",
                           "sp_script_reconciliation_insproc",
                           "sp_msdeletecontents",
                           "sp_scriptpkwhereclause",
                           "sp_msupg_dropcatalogcomputedcols",
                           "sp_mssetsubscriberinfo",
                           "sp_msunmarkifneeded",
                           "sp_msscript_missing_row_check",
                           "sp_mscreate_replication_checkup_agent",
                           "sp_msset_sub_guid",
                           "sp_msgetsubscriberinfo",
                           "sp_msunmarkreplinfo",
                           "sp_msupg_recreatecatalogfaketables",
                           "sp_msrepl_dbrole",
                           "sp_msinsertgenerationschemachanges",
                           "sp_msunmarkschemaobject",
                           "sp_msupg_dosystabcatalogupgrades",
                           "sp_msenum_replication_job",
                           "sp_scriptreconwhereclause",
                           "sp_mscreate_sub_tables",
                           "sp_msmarkreplinfo",
                           "sp_adddynamicsnapshot_job",
                           "sp_adddynamicsnapshot_job",
                           "sp_addlogreader_agent",
                           "sp_addmergepartition",
                           "sp_addmergepushsubscription_agent",
                           "sp_addpushsubscription_agent",
                           "sp_addqreader_agent",
                           "sp_changedynamicsnapshot_job", 
                           "sp_changelogreader_agent",
                           "sp_changereplicationserverpasswords",
                           "sp_changearticlecolumndatatype",
                           "sp_check_dynamic_filters",
                           "sp_check_join_filter",
                           "sp_check_subset_filter",
                           "sp_deletepeerrequesthistory",
                           "sp_deletetracertokenhistory",
                           "sp_dropdynamicsnapshot_job",
                           "sp_dropmergepartition",
                           "sp_enumeratependingschemachanges",
                           "sp_getagentparameterlist",
                           "sp_getdefaultdatatypemapping",
                           "sp_helpdatatypemap",
                           "sp_helpdynamicsnapshot_job",
                           "sp_helplogreader_agent",
                           "sp_helpmergepartition",
                           "sp_helppeerrequests",
                           "sp_helppeerresponses",
                           "sp_helpqreader_agent",
                           "sp_helpsubscriptionerrors",
                           "sp_helptracertokenhistory",
                           "sp_helpxactsetjob",
                           "sp_lookupcustomresolver",
                           "sp_posttracertoken",
                           "sp_helptracertokens",
                           "sp_register_custom_scripting",
                           "sp_registercustomresolver",
                           "sp_replmonitorchangepublicationthreshold",
                           "sp_replmonitorhelpmergesession",
                           "sp_replmonitorhelpmergesessiondetail",
                           "sp_replmonitorhelppublication",
                           "sp_replmonitorhelppublicationthresholds",
                           "sp_replmonitorhelppublisher",
                           "sp_replmonitorhelpsubscription",
                           "sp_replmonitorsubscriptionpendingcmds",
                           "sp_requestpeerresponse",
                           "sp_resetsnapshotdeliveryprogress",
                           "sp_schemafilter",
                           "sp_setdefaultdatatypemapping",
                           "sp_showpendingchanges",
                           "sp_startpublication_snapshot",
                           "sp_unregister_custom_scripting",
                           "sp_unregistercustomresolver"}
      );

    }


    /// <summary>
    /// Highlights the text and passes the result to the OnHighlightingFinished event
    /// </summary>
    /// <param name="text"></param>
    public void HighlightRichText(string text) {

      // Highlight the text.
      byte[] HighlightedText = HighlightText(text);

      // Fire the finished event so the RTF body is received.
      SyntaxHighlighterEventArgs arg = new SyntaxHighlighterEventArgs();
      // The byte array is the complete RTF document, including the header and the closing brace,
      // not just the body.
      arg.HighlightedText = HighlightedText;
      // With no subscribers the highlighting still runs, and the result is discarded.
      if (_onHighlightingFinished != null)
        _onHighlightingFinished(this, arg);

    }



    /// <summary>
    /// Highlights the text parameter and returns the highlighted text as RTF body
    /// </summary>
    /// <param name="text">Text to highlight</param>
    public byte[] HighlightText(string text) {

      // Write the RTF header & default color
      MemoryStream memStream = new MemoryStream();
      // The header fixes the colour table that HighlightPortion depends on. The leading ";" makes
      // index 0 the default colour, so the entries are: \cf1 red, \cf2 blue, \cf3 black, \cf4
      // forest green, \cf5 gray, \cf6 magenta, \cf7 dark red, \cf8 lime green. Reordering or
      // inserting an entry shifts every index and changes the colours. The \cf3 at the end sets
      // black as the starting text colour. \fs20 is measured in half-points, so 20 gives 10-point
      // Courier New.
      byte[] rtfHeader = Encoding.ASCII.GetBytes(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Courier New;}}{\colortbl ;\red255\green0\blue0;\red0\green0\blue255;\red0\green0\blue0;\red34\green139\blue34;\red128\green128\blue128;\red255\green0\blue255;\red139\green0\blue0;\red50\green205\blue50;}\viewkind4\uc1\pard\cf3\f0\fs20\par");
      memStream.Write(rtfHeader, 0, rtfHeader.Length);

      // Split each line of text
      string[] lines;
      // Splitting on '\n' alone leaves a trailing '\r' on each line when the input has Windows
      // line endings. Each token strips it again below. Empty input still yields one empty line,
      // so the output holds at least the header, one \par and the trailer.
      lines = text.Split('\n');

      // All four state flags are declared outside the line loop, so brackets, strings and block
      // comments can span several lines.
      bool isBracketed = false;   // inside [brackets]
      bool isString = false;    // quoted string
      bool isMultilineComment = false;  // multi-line comment
      // This counts bare quote tokens seen since the current string opened. It must reach 2, the
      // opening and the closing quote, before a bare quote can close the string.
      int quoteCount = 0;
      string[] tokens = null;
      string tokenIn = "";
      byte[] highlightedTextBytes = null;
      byte[] rtfBody = null;
      byte[] rtfEnd = null;
      // Holds 0 when the open string started with a single quote and 1 when it started with a
      // double quote.
      int isDoubleQuote = 0;
      string commentText = "";

      // Row by row
      foreach (string textLine in lines) {

        // Split each word in the line
        Regex rgToken = new Regex(@"([-,+.= '*""\t()\/])");
        // The capture group makes Regex.Split keep each separator as its own token. Adjacent
        // separators produce an empty token between them, and the comment detection counts on
        // that. "[" and "]" are not separators, so a bracketed name stays attached to neighbouring
        // letters.
        tokens = rgToken.Split(textLine);

        // Word by word
        for (int i = 0; i <= tokens.Length - 1; i++) {

          // Make things nicer to read
          tokenIn = tokens[i].Replace("\r", "");

          // Manage single line comments Eg. --SELECT col FROM table
          // Careful - line can still be in comment mode from a previous iteration
          if (!isString && !isMultilineComment) {
            // A "--" comment is recognised by its token pattern. The delimiter regex keeps each
            // separator as its own token and puts an empty string between two adjacent separators.
            // So "a--b" splits into "a", "-", "", "-", "b", and the second dash sits two tokens
            // past the first. The test only runs outside strings and block comments, so dashes
            // inside those stay where they are.
            if (tokenIn.StartsWith("-") | tokenIn == "-") {
              // This bounds check keeps tokens[i + 2] inside the array. A lone "-" among the last
              // two tokens of a line is treated as an operator, not a comment.
              if (i + 2 <= tokens.Length - 1) {
                // The token two places ahead is compared with "\r" removed. On Windows line
                // endings, each line keeps its trailing carriage return after the split on '\n'.
                if (tokens[i + 2].Replace("\r", "") == "-") {

                  // The comment text is taken from the "--" at the current token, whose position in
                  // the line is the length of the tokens before it. Everything from there to the
                  // end of the line goes out as one green run.
                  int commentStart = String.Join("", tokens, 0, i).Length;
                  if (textLine.IndexOf("--", commentStart) == commentStart) {
                    // The whole rest of the line becomes a single token, so no keyword colouring
                    // happens inside the comment. The break below then skips the remaining tokens
                    // of this line. The line break is still written after the loop.
                    commentText = textLine.Substring(commentStart, textLine.Length - commentStart);

                    // highlight the comment
                    tokenIn = HighlightPortion(commentText.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}"),
                                               Color.ForestGreen);

                    // Write the comment
                    byte[] commentBytes = Encoding.ASCII.GetBytes(EscapeUnicode(tokenIn));
                    // The comment text is escaped above, because it is written straight to the
                    // stream and the loop is left before the escaping at its end runs.
                    memStream.Write(commentBytes, 0, commentBytes.Length);
                    commentBytes = null;

                    // that's all folks!
                    break;
                  }
                }
              }
            }
          }

          // multiline comment
          if (!isString && tokenIn.StartsWith("/") | tokenIn == "/") {
            if (tokens.Length - 1 >= i + 2) {
              if (tokens[i + 2].Replace("\r", "").StartsWith("*")) {
                if (tokens[i + 1] == "") {
                  isMultilineComment = true;
                  // The opening "/" is coloured green here. The block-comment branch below colours
                  // it green again, because the flag is already set by the time execution reaches
                  // that branch.
                  tokenIn = HighlightPortion(tokenIn, Color.ForestGreen);
                }
              }
            }
          }

          // if there is an open comment then don't analyse the text
          if (!isMultilineComment) {

            // Manage "quotes"
            if (tokenIn.StartsWith("'") | tokenIn.StartsWith("\"")) {
              // A quote only opens a string when not already inside one and not inside [brackets].
              // A quote character within a bracketed name therefore does not start red text.
              if (!isString && !isBracketed) {
                isString = true;
                // The opening quote kind is remembered so that only the same kind can close the
                // string. 'it"s' stays one string, and so does "a'b".
                if (tokenIn.StartsWith("'")) isDoubleQuote = 0; else isDoubleQuote = 1;
              }
              // Only a bare quote token inside a string counts towards quoteCount, so a quote in a
              // [bracketed] name does not. A token such as "'abc" or "abc'" longer than one
              // character does not change the count. Those longer forms are handled by the else
              // branch in the closing logic.
              if (tokenIn.Length == 1 && isString) {
                quoteCount++;
              }
            }

            // Highlight the text if it's not in a quote
            if (!isString) {

              // Manage brackets
              if (tokenIn.StartsWith("[")) {
                // A token starting with "[" enters bracket mode, and the same token is then
                // coloured black in the bracket branch. A name such as [select] is therefore never
                // matched against the keyword lists.
                isBracketed = true;
              }

              // Highlight the text if it's not in brackets
              if (!isBracketed) {
                // Check the content of sys.
                if (tokenIn.ToLower() == "sys") {
                  // This joins "sys", "." and the following name into one token, such as
                  // "sys.objects", so that the dotted catalog names in the green list can match.
                  // The i + 2 < tokens.Length check keeps the lookahead in range.
                  if (i + 2 < tokens.Length) {
                    if (tokens[i + 1] == ".") {
                      tokenIn = string.Format("{0}{1}{2}", tokenIn, tokens[i + 1], tokens[i + 2]);
                      // The counter moves past the two tokens that were merged into tokenIn. Without
                      // this step the "." and the view name would be written a second time.
                      i += 2; // increment token counter past sys.
                    }
                  }
                }

                // Check for keywords
                if (SQLKeywords.Contains(tokenIn.ToLower())) {
                  tokenIn = HighlightPortion(tokenIn, Color.Blue);
                }
                else if (SQLGraywords.Contains(tokenIn.ToLower())) {
                  tokenIn = HighlightPortion(tokenIn, Color.Gray);
                }
                else if (SQLPinkwords.Contains(tokenIn.ToLower())) {
                  tokenIn = HighlightPortion(tokenIn, Color.Magenta);
                }
                else if (SQLGreenwords.Contains(tokenIn.ToLower())) {
                  tokenIn = HighlightPortion(tokenIn, Color.LimeGreen);
                }
                else if (SQLDarkRedwords.Contains(tokenIn.ToLower())) {
                  tokenIn = HighlightPortion(tokenIn, Color.DarkRed);
                }
                else {
                  // Tokens in no list, including the empty strings between adjacent separators,
                  // still get wrapped in black codes. An empty token therefore still adds a pair
                  // of \cf3 control words to the output.
                  tokenIn = HighlightPortion(tokenIn, Color.Black);
                }
              }

              else { // inside brackets
                // Bracket mode ends on the token that ends with "]". That token is itself still
                // coloured black here, together with the rest of the bracketed name.
                if (tokenIn.EndsWith("]")) {
                  isBracketed = false;
                }

                // Backslashes are doubled only inside brackets and strings, because RTF treats a
                // single backslash as the start of a control word. Tokens that pass through the
                // keyword branch are not escaped this way.
                tokenIn = HighlightPortion(tokenIn.Replace(@"\", @"\\"), Color.Black);
              }
            }

            else { // inside quotes

              // Turn quotes off
              if (isString && tokenIn.EndsWith("'") | tokenIn.EndsWith("\"")) {
                // A bare quote closes the string only after the opening quote has been counted,
                // which requires quoteCount > 1, and only if it matches the opening kind. For 'abc',
                // the tokens are "'", "abc", "'". The first sets quoteCount to 1, and the last brings
                // it to 2 and closes the string.
                if (tokenIn.Length == 1) {
                  if (quoteCount > 1) {
                    if (tokenIn.EndsWith("'") & isDoubleQuote == 0) {
                      isString = false;
                      // The count is reset so the next string starts counting from zero.
                      quoteCount = 0;
                    }
                    if (tokenIn.EndsWith(@"""") & isDoubleQuote == 1) {
                      isString = false;
                      quoteCount = 0;
                    }
                  }
                }
                else {
                  // A quote token longer than one character, such as "abc'", ends the string at
                  // once. Neither the count nor the quote kind is checked in this case.
                  isString = false;
                }
              }

              // The closing quote itself is still coloured red here, because it is coloured after
              // the state has been switched off.
              tokenIn = HighlightPortion(tokenIn.Replace(@"\", @"\\"), Color.Red);
            }
          }
          else { // inside comment block

            // Turn the comment block off
            if (isMultilineComment && tokenIn.EndsWith("/")) {
              if (i - 2 >= 0) {
                if (tokens[i - 2].Replace("\r", "").EndsWith("*") && tokens[i - 1].Replace("\r", "") == "") {
                  // Clearing the flag here still leaves this closing "/" green. The return to
                  // normal colouring takes effect from the next token.
                  isMultilineComment = false;
                }
              }
            }

            tokenIn = HighlightPortion(tokenIn, Color.ForestGreen);
          }

          // write highlighted token to stream
          tokenIn = tokenIn.Replace("{", @"\{").Replace("}", @"\}");
          // Characters outside 0–127 become RTF \u escapes first, so Encoding.ASCII loses none.
          highlightedTextBytes = Encoding.ASCII.GetBytes(EscapeUnicode(tokenIn));
          memStream.Write(highlightedTextBytes, 0, highlightedTextBytes.Length);
          highlightedTextBytes = null;
        }

        // Write a line break
        rtfBody = Encoding.ASCII.GetBytes(@"\par ");
        // One \par is written for each input line, including blank lines and lines that end in a
        // "--" comment, so the displayed line count matches the source.
        memStream.Write(rtfBody, 0, rtfBody.Length);
        rtfBody = null;

        // Release the Regex
        rgToken = null;
      }

      // Write the end of the RTF code.
      rtfEnd = Encoding.ASCII.GetBytes(@"\par\cf0\par}");
      // \cf0 returns to the default colour, and the final brace closes the group opened by
      // "{\rtf1" in the header.
      memStream.Write(rtfEnd, 0, rtfEnd.Length);
      rtfEnd = null;

      // Close off our memory stream, convert to byte stream, and return!
      memStream.Seek(0, SeekOrigin.Begin);
      byte[] bytes = new byte[memStream.Length];
      // The cast to int limits the result to streams under 2 GB. Larger output would overflow the
      // cast before the array is filled.
      int numBytesToRead = (int)memStream.Length;
      int numBytesRead = 0;
      // Stream.Read may return fewer bytes than requested. The loop keeps reading at the advancing
      // offset until the whole stream has been copied into the array.
      while (numBytesToRead > 0) {
        numBytesRead = memStream.Read(bytes, numBytesRead, numBytesToRead);
        numBytesToRead -= numBytesRead;
      }
      memStream.Flush();
      memStream.Close();
      memStream = null;

      return bytes;    // Complete!       

    } //HighlightText


    /// <summary>
    /// Applies colour to tokens
    /// </summary>
    /// <param name="tokenIn">The token to highlight</param>
    /// <param name="rtColor">The text colour</param>
    /// <returns>A RTF string of a highlighted token</returns>
    private string HighlightPortion(string tokenIn, Color rtColor) {

      // The colour is chosen by Color.Name, so only named known colours match a case. A colour
      // built from ARGB values has a hex name and falls through to black. Each case switches back
      // to \cf3, black, afterwards, so colours never leak into the next token. The trailing space
      // ends the control word, and RTF does not display it as text.
      switch (rtColor.Name) {

        // \cf4 is forest green (34,139,34), used for line and block comments.
        case "ForestGreen":
          return @"\cf4 " + tokenIn + @"\cf3 ";

        // \cf2 is blue, used for keywords and type names.
        case "Blue":
          return @"\cf2 " + tokenIn + @"\cf3 ";

        // \cf5 is gray (128,128,128), used for logical words and operators.
        case "Gray":
          return @"\cf5 " + tokenIn + @"\cf3 ";

        // \cf6 is magenta, used for built-in functions and @@ variables.
        case "Magenta":
          return @"\cf6 " + tokenIn + @"\cf3 ";

        // \cf8 is lime green (50,205,50), used for system tables and sys. views.
        case "LimeGreen":
          return @"\cf8 " + tokenIn + @"\cf3 ";

        // \cf1 is red, used for the contents of quoted strings.
        case "Red":
          return @"\cf1 " + tokenIn + @"\cf3 ";

        // \cf7 is dark red (139,0,0), used for system and extended procedures.
        case "DarkRed":
          return @"\cf7 " + tokenIn + @"\cf3 ";

        // Any other colour, including Black, maps to \cf3, so unmatched tokens keep the default
        // text colour.
        default:
          return @"\cf3 " + tokenIn + @"\cf3 ";

      }

    } //HighlightPortion


    /// <summary>
    /// Writes each character outside ASCII as an RTF \u escape with "?" for readers without
    /// Unicode, as the \uc1 in the header declares.
    /// </summary>
    private static string EscapeUnicode(string text) {

      StringBuilder escaped = new StringBuilder();
      foreach (char c in text) {
        if (c > 127)
          escaped.Append(@"\u" + (short)c + "?");
        else
          escaped.Append(c);
      }
      return escaped.ToString();

    } //EscapeUnicode

    #endregion
  }
}
