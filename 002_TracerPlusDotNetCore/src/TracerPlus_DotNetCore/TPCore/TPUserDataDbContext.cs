/*
 * Maps the user-data tables for Entity Framework Core and lets configuration override their
 * mapping. There are 32 numbered session tables, each paired with a drop-down table and a blob
 * table, next to the app-state, user and registration tables. OnModelCreating reads the
 * DataMappingOverride section and, for each SessionN, SessionN_DD or SessionN_Blob an entry names,
 * applies an entity configuration and then a field pass. That pass ignores each known property the
 * entry does not name. Callers address tables by a 0-based index that the type, query, insert and
 * name-lookup methods all switch to the set numbered index+1. getMappedTableName and
 * getMappedFieldName read the finished model so raw SQL built with getDbParameter and fromSqlRaw
 * can use the names actually in force.
 */
using System;
using System.Linq;
using System.Data.Common;

using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TracerPlus_DotNetCore.Models;

namespace TracerPlus_DotNetCore.TPCore
{
    /// <summary>
    /// One instance tracks inserts across all 96 numbered sets and the shared tables. Several
    /// addRowTo* calls made with bUseCachedSave set therefore stay pending together, and one later
    /// SaveChanges on the same instance writes them all at once.
    /// </summary>
    public class TPUserDataDbContext : DbContext
    {
        /* private admin members */

        private readonly IConfiguration m_pConfig;
        private readonly TP_Configuration m_pTPConfig;

        /* public db interface */

        public DbSet<AppState> AppState { get; set; }
        public DbSet<Users> Users { get; set; }
        public DbSet<Registration> Registration { get; set; }

        /// <summary>
        /// Session is ignored in OnModelCreating, so this set has no entity type in the model and
        /// cannot be queried directly. Session rows are reached through Session1–Session32 or
        /// getSessionByIndex, which hands them back typed as Session.
        /// </summary>
        public DbSet<Session> SessionBase { get; set; }
        /// <summary>
        /// Each numbered set is its own table. Every index-based method in this class maps index n
        /// to the set numbered n+1, so index 0 is Session1 and index 31 is Session32. Without an
        /// override a set keeps EF Core's default mapping, which names the table after the DbSet
        /// property.
        /// </summary>
        public DbSet<Session1> Session1 { get; set; }
        public DbSet<Session2> Session2 { get; set; }
        public DbSet<Session3> Session3 { get; set; }
        public DbSet<Session4> Session4 { get; set; }
        public DbSet<Session5> Session5 { get; set; }
        public DbSet<Session6> Session6 { get; set; }
        public DbSet<Session7> Session7 { get; set; }
        public DbSet<Session8> Session8 { get; set; }
        public DbSet<Session9> Session9 { get; set; }
        public DbSet<Session10> Session10 { get; set; }
        public DbSet<Session11> Session11 { get; set; }
        public DbSet<Session12> Session12 { get; set; }
        public DbSet<Session13> Session13 { get; set; }
        public DbSet<Session14> Session14 { get; set; }
        public DbSet<Session15> Session15 { get; set; }
        public DbSet<Session16> Session16 { get; set; }
        public DbSet<Session17> Session17 { get; set; }
        public DbSet<Session18> Session18 { get; set; }
        public DbSet<Session19> Session19 { get; set; }
        public DbSet<Session20> Session20 { get; set; }
        public DbSet<Session21> Session21 { get; set; }
        public DbSet<Session22> Session22 { get; set; }
        public DbSet<Session23> Session23 { get; set; }
        public DbSet<Session24> Session24 { get; set; }
        public DbSet<Session25> Session25 { get; set; }
        public DbSet<Session26> Session26 { get; set; }
        public DbSet<Session27> Session27 { get; set; }
        public DbSet<Session28> Session28 { get; set; }
        public DbSet<Session29> Session29 { get; set; }
        public DbSet<Session30> Session30 { get; set; }
        public DbSet<Session31> Session31 { get; set; }
        public DbSet<Session32> Session32 { get; set; }

        /// <summary>
        /// DropDown is ignored like Session, so this set is not mapped. Drop-down rows are reached
        /// through Session1_DD–Session32_DD or through getDropDownByIndex.
        /// </summary>
        public DbSet<DropDown> DropDownBase { get; set; }
        /// <summary>
        /// SessionN_DD shares its index with SessionN, so index 2 addresses both Session3 and
        /// Session3_DD. getDropDownTypeByIndex, getDropDownByIndex and addRowToDropDown all switch
        /// on that same index.
        /// </summary>
        public DbSet<Session1_DD> Session1_DD { get; set; }
        public DbSet<Session2_DD> Session2_DD { get; set; }
        public DbSet<Session3_DD> Session3_DD { get; set; }
        public DbSet<Session4_DD> Session4_DD { get; set; }
        public DbSet<Session5_DD> Session5_DD { get; set; }
        public DbSet<Session6_DD> Session6_DD { get; set; }
        public DbSet<Session7_DD> Session7_DD { get; set; }
        public DbSet<Session8_DD> Session8_DD { get; set; }
        public DbSet<Session9_DD> Session9_DD { get; set; }
        public DbSet<Session10_DD> Session10_DD { get; set; }
        public DbSet<Session11_DD> Session11_DD { get; set; }
        public DbSet<Session12_DD> Session12_DD { get; set; }
        public DbSet<Session13_DD> Session13_DD { get; set; }
        public DbSet<Session14_DD> Session14_DD { get; set; }
        public DbSet<Session15_DD> Session15_DD { get; set; }
        public DbSet<Session16_DD> Session16_DD { get; set; }
        public DbSet<Session17_DD> Session17_DD { get; set; }
        public DbSet<Session18_DD> Session18_DD { get; set; }
        public DbSet<Session19_DD> Session19_DD { get; set; }
        public DbSet<Session20_DD> Session20_DD { get; set; }
        public DbSet<Session21_DD> Session21_DD { get; set; }
        public DbSet<Session22_DD> Session22_DD { get; set; }
        public DbSet<Session23_DD> Session23_DD { get; set; }
        public DbSet<Session24_DD> Session24_DD { get; set; }
        public DbSet<Session25_DD> Session25_DD { get; set; }
        public DbSet<Session26_DD> Session26_DD { get; set; }
        public DbSet<Session27_DD> Session27_DD { get; set; }
        public DbSet<Session28_DD> Session28_DD { get; set; }
        public DbSet<Session29_DD> Session29_DD { get; set; }
        public DbSet<Session30_DD> Session30_DD { get; set; }
        public DbSet<Session31_DD> Session31_DD { get; set; }
        public DbSet<Session32_DD> Session32_DD { get; set; }

        /// <summary>
        /// Models.Blob is ignored along with the other base types, so blob rows are reached only
        /// through the numbered sets or through getBlobByIndex.
        /// </summary>
        public DbSet<Models.Blob> BlobBase { get; set; }
        /// <summary>
        /// SessionN_Blob uses the same index as SessionN; index 4 addresses Session5_Blob in
        /// getBlobTypeByIndex, getBlobByIndex and addRowToBlob alike.
        /// </summary>
        public DbSet<Session1_Blob> Session1_Blob { get; set; }
        public DbSet<Session2_Blob> Session2_Blob { get; set; }
        public DbSet<Session3_Blob> Session3_Blob { get; set; }
        public DbSet<Session4_Blob> Session4_Blob { get; set; }
        public DbSet<Session5_Blob> Session5_Blob { get; set; }
        public DbSet<Session6_Blob> Session6_Blob { get; set; }
        public DbSet<Session7_Blob> Session7_Blob { get; set; }
        public DbSet<Session8_Blob> Session8_Blob { get; set; }
        public DbSet<Session9_Blob> Session9_Blob { get; set; }
        public DbSet<Session10_Blob> Session10_Blob { get; set; }
        public DbSet<Session11_Blob> Session11_Blob { get; set; }
        public DbSet<Session12_Blob> Session12_Blob { get; set; }
        public DbSet<Session13_Blob> Session13_Blob { get; set; }
        public DbSet<Session14_Blob> Session14_Blob { get; set; }
        public DbSet<Session15_Blob> Session15_Blob { get; set; }
        public DbSet<Session16_Blob> Session16_Blob { get; set; }
        public DbSet<Session17_Blob> Session17_Blob { get; set; }
        public DbSet<Session18_Blob> Session18_Blob { get; set; }
        public DbSet<Session19_Blob> Session19_Blob { get; set; }
        public DbSet<Session20_Blob> Session20_Blob { get; set; }
        public DbSet<Session21_Blob> Session21_Blob { get; set; }
        public DbSet<Session22_Blob> Session22_Blob { get; set; }
        public DbSet<Session23_Blob> Session23_Blob { get; set; }
        public DbSet<Session24_Blob> Session24_Blob { get; set; }
        public DbSet<Session25_Blob> Session25_Blob { get; set; }
        public DbSet<Session26_Blob> Session26_Blob { get; set; }
        public DbSet<Session27_Blob> Session27_Blob { get; set; }
        public DbSet<Session28_Blob> Session28_Blob { get; set; }
        public DbSet<Session29_Blob> Session29_Blob { get; set; }
        public DbSet<Session30_Blob> Session30_Blob { get; set; }
        public DbSet<Session31_Blob> Session31_Blob { get; set; }
        public DbSet<Session32_Blob> Session32_Blob { get; set; }

        /* table configuration members */

        public static int INT_SESSIONFIELD_COUNT = 100;
        /// <summary>
        /// Bounds the three override loops in OnModelCreating. Their if-chains and every switch in
        /// this class stop at index 31. A larger value would only probe keys with no branch to
        /// configure them, and a smaller one would leave the higher-numbered tables on their
        /// default mapping even when an override names them.
        /// </summary>
        public static int INT_SESSION_COUNT = 32;

        /* table configuration constants */

        public static string CFG_SECTION_DATAMAPPINGOVERRIDE = "DataMappingOverride";
        /// <summary>
        /// Key of one session override. {0} is the position of the entry under DataMappingOverride
        /// and {1} is the 1-based session number. Entry 0 probed for index 2 gives
        /// DataMappingOverride:0:Session3, and entry 1 for index 31 gives
        /// DataMappingOverride:1:Session32.
        /// </summary>
        public static string FMT_CFG_OVERRIDE_SESSION = "DataMappingOverride:{0}:Session{1}";
        /// <summary>
        /// Same shape as the session key with _DD appended, so entry 1 probed for index 0 yields
        /// DataMappingOverride:1:Session1_DD.
        /// </summary>
        public static string FMT_CFG_OVERRIDE_SESSION_DD = "DataMappingOverride:{0}:Session{1}_DD";
        /// <summary>
        /// Blob counterpart of the session key: entry 0 probed for index 31 yields
        /// DataMappingOverride:0:Session32_Blob.
        /// </summary>
        public static string FMT_CFG_OVERRIDE_SESSION_BLOB = "DataMappingOverride:{0}:Session{1}_Blob";
        /// <summary>
        /// Appended to an override key by the three field-configuration classes to reach that
        /// entry's numbered field list; DataMappingOverride:0:Session3 becomes
        /// DataMappingOverride:0:Session3:Fields.
        /// </summary>
        public static string CFG_SECTION_FIELDS = ":Fields";
        /// <summary>
        /// Suffix of a name value inside an override entry; the field probes further down spell
        /// ':Name' inline in their own format strings.
        /// </summary>
        public static string CFG_SECTION_NAME = ":Name";

        /* public methods */

        /***************************************/

        public TPUserDataDbContext(DbContextOptions<TPUserDataDbContext> options,
            IConfiguration configuration, TP_Configuration pTPConfig) : base(options)
        {
            // OnModelCreating reads the overrides from this configuration. By default EF Core
            // builds the model once per context type and caches it. The configuration seen when
            // the first instance builds the model therefore shapes it for every later instance,
            // and later configuration changes do not reshape it while the process runs.
            m_pConfig = configuration;
            m_pTPConfig = pTPConfig;
        }

        /***************************************/

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The migrations' recorded model differs from this one only in form, so applying them
            // at start must not stop on a pending-changes warning.
            optionsBuilder.ConfigureWarnings(w => w.Ignore(Microsoft.EntityFrameworkCore.Diagnostics.RelationalEventId.PendingModelChangesWarning));
        }

        /***************************************/

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);


            // With the three base types out of the model, each numbered subclass becomes its own
            // root entity. Its inherited properties become columns of its own table, instead of
            // all subclasses sharing one table with a discriminator column.
            modelBuilder.Ignore<Session>();
            modelBuilder.Ignore<DropDown>();
            modelBuilder.Ignore<Models.Blob>();

            // Entries under DataMappingOverride are read by position. The loops build keys with
            // indexes 0 to nSessions-1, so entries must be numbered from 0 without gaps, as a JSON
            // array gives. With entries keyed 0 and 5, the count is 2 and entry 5 is never probed.
            IConfigurationSection pSessionSection = m_pConfig.GetSection(CFG_SECTION_DATAMAPPINGOVERRIDE);
            int nSessions = pSessionSection.GetChildren().Count();
            // With no entries, every numbered set keeps EF Core's default mapping and no property
            // of any table is ignored.
            if (nSessions <= 0)
            {
                /* No data mapping overrides selected. */
                return;
            }
           
            // Each entry may override any of the 96 numbered tables, so every entry is probed for
            // all 32 session keys, then all 32 drop-down keys, then all 32 blob keys. When two
            // entries name the same table, both configurations are applied to that one entity, the
            // later entry second.
            for (int nSessionNumber = 0; nSessionNumber < nSessions; ++nSessionNumber)
            {
                /* Get the various session override configurations. */

                for (int nIndex = 0; nIndex < INT_SESSION_COUNT; ++nIndex)
                {
                    /* Get the session data mapping override configuration. */

                    string sSessionKey = string.Format(FMT_CFG_OVERRIDE_SESSION, nSessionNumber, nIndex + 1);
                    // GetSection does not return null for an absent key; it returns an empty
                    // section. That is why the test below counts children rather than checking for
                    // null.
                    IConfigurationSection pCfgSection = m_pConfig.GetSection(sSessionKey);
                    // Only a key with child values counts as an override. A key that is absent, or
                    // that holds a plain value, has no children and leaves the table on its
                    // default mapping.
                    if (pCfgSection.GetChildren().Count() > 0)
                    {
                        /* This session index has a data mapping override configuration. */

                        if (nIndex == 0)
                        {
                            // Session1 gets its entity-level mapping from the same key that passed
                            // the test, together with its 0-based index. The field pass right
                            // after reads the Fields list under that same key.
                            modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session1>(
                                m_pConfig, sSessionKey, 0));
                            SessionFieldConfiguration<Session1> fieldConfiguration =
                                new SessionFieldConfiguration<Session1>();
                            // For DataMappingOverride:0:Session1 this probes
                            // DataMappingOverride:0:Session1:Fields. If that list names only
                            // Field2, then rec_id, SyncFlag, key_id and every field but Field2 are
                            // ignored for Session1.
                            fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 0);
                            continue;
                        }
                        else if (nIndex == 1)
                        {
                            modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session2>(
                                m_pConfig, sSessionKey, 1));
                            SessionFieldConfiguration<Session2> fieldConfiguration =
                                new SessionFieldConfiguration<Session2>();
                            fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 1);
                            continue;
                        }
                        else if (nIndex == 2)
                        {
                            modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session3>(
                                m_pConfig, sSessionKey, 2));
                            SessionFieldConfiguration<Session3> fieldConfiguration =
                                new SessionFieldConfiguration<Session3>();
                            fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 2);
                            continue;
                        }
                        else if (nIndex == 3)
                        {
                            modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session4>(
                                m_pConfig, sSessionKey, 3));
                            SessionFieldConfiguration<Session4> fieldConfiguration =
                                new SessionFieldConfiguration<Session4>();
                            fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 3);
                            continue;
                        }
						else if (nIndex == 4)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session5>(
								m_pConfig, sSessionKey, 4));
							SessionFieldConfiguration<Session5> fieldConfiguration =
								new SessionFieldConfiguration<Session5>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 4);
							continue;
						}
						else if (nIndex == 5)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session6>(
								m_pConfig, sSessionKey, 5));
							SessionFieldConfiguration<Session6> fieldConfiguration =
								new SessionFieldConfiguration<Session6>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 5);
							continue;
						}
						else if (nIndex == 6)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session7>(
								m_pConfig, sSessionKey, 6));
							SessionFieldConfiguration<Session7> fieldConfiguration =
								new SessionFieldConfiguration<Session7>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 6);
							continue;
						}
						else if (nIndex == 7)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session8>(
								m_pConfig, sSessionKey, 7));
							SessionFieldConfiguration<Session8> fieldConfiguration =
								new SessionFieldConfiguration<Session8>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 7);
							continue;
						}
						else if (nIndex == 8)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session9>(
								m_pConfig, sSessionKey, 8));
							SessionFieldConfiguration<Session9> fieldConfiguration =
								new SessionFieldConfiguration<Session9>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 8);
							continue;
						}
						else if (nIndex == 9)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session10>(
								m_pConfig, sSessionKey, 9));
							SessionFieldConfiguration<Session10> fieldConfiguration =
								new SessionFieldConfiguration<Session10>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 9);
							continue;
						}
						else if (nIndex == 10)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session11>(
								m_pConfig, sSessionKey, 10));
							SessionFieldConfiguration<Session11> fieldConfiguration =
								new SessionFieldConfiguration<Session11>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 10);
							continue;
						}
						else if (nIndex == 11)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session12>(
								m_pConfig, sSessionKey, 11));
							SessionFieldConfiguration<Session12> fieldConfiguration =
								new SessionFieldConfiguration<Session12>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 11);
							continue;
						}
						else if (nIndex == 12)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session13>(
								m_pConfig, sSessionKey, 12));
							SessionFieldConfiguration<Session13> fieldConfiguration =
								new SessionFieldConfiguration<Session13>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 12);
							continue;
						}
						else if (nIndex == 13)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session14>(
								m_pConfig, sSessionKey, 13));
							SessionFieldConfiguration<Session14> fieldConfiguration =
								new SessionFieldConfiguration<Session14>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 13);
							continue;
						}
						else if (nIndex == 14)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session15>(
								m_pConfig, sSessionKey, 14));
							SessionFieldConfiguration<Session15> fieldConfiguration =
								new SessionFieldConfiguration<Session15>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 14);
							continue;
						}
						else if (nIndex == 15)
						{
							// Every branch follows the same pattern: nIndex selects the type
							// numbered nIndex+1. The type argument must match the key, because the
							// generic builders configure whatever entity they are given, not the
							// one the key spells. Writing Session17 here would map Session16's
							// override onto Session17.
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session16>(
								m_pConfig, sSessionKey, 15));
							SessionFieldConfiguration<Session16> fieldConfiguration =
								new SessionFieldConfiguration<Session16>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 15);
							continue;
						}
						else if (nIndex == 16)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session17>(
								m_pConfig, sSessionKey, 16));
							SessionFieldConfiguration<Session17> fieldConfiguration =
								new SessionFieldConfiguration<Session17>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 16);
							continue;
						}
						else if (nIndex == 17)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session18>(
								m_pConfig, sSessionKey, 17));
							SessionFieldConfiguration<Session18> fieldConfiguration =
								new SessionFieldConfiguration<Session18>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 17);
							continue;
						}
						else if (nIndex == 18)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session19>(
								m_pConfig, sSessionKey, 18));
							SessionFieldConfiguration<Session19> fieldConfiguration =
								new SessionFieldConfiguration<Session19>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 18);
							continue;
						}
						else if (nIndex == 19)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session20>(
								m_pConfig, sSessionKey, 19));
							SessionFieldConfiguration<Session20> fieldConfiguration =
								new SessionFieldConfiguration<Session20>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 19);
							continue;
						}
						else if (nIndex == 20)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session21>(
								m_pConfig, sSessionKey, 20));
							SessionFieldConfiguration<Session21> fieldConfiguration =
								new SessionFieldConfiguration<Session21>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 20);
							continue;
						}
						else if (nIndex == 21)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session22>(
								m_pConfig, sSessionKey, 21));
							SessionFieldConfiguration<Session22> fieldConfiguration =
								new SessionFieldConfiguration<Session22>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 21);
							continue;
						}
						else if (nIndex == 22)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session23>(
								m_pConfig, sSessionKey, 22));
							SessionFieldConfiguration<Session23> fieldConfiguration =
								new SessionFieldConfiguration<Session23>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 22);
							continue;
						}
						else if (nIndex == 23)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session24>(
								m_pConfig, sSessionKey, 23));
							SessionFieldConfiguration<Session24> fieldConfiguration =
								new SessionFieldConfiguration<Session24>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 23);
							continue;
						}
						else if (nIndex == 24)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session25>(
								m_pConfig, sSessionKey, 24));
							SessionFieldConfiguration<Session25> fieldConfiguration =
								new SessionFieldConfiguration<Session25>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 24);
							continue;
						}
						else if (nIndex == 25)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session26>(
								m_pConfig, sSessionKey, 25));
							SessionFieldConfiguration<Session26> fieldConfiguration =
								new SessionFieldConfiguration<Session26>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 25);
							continue;
						}
						else if (nIndex == 26)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session27>(
								m_pConfig, sSessionKey, 26));
							SessionFieldConfiguration<Session27> fieldConfiguration =
								new SessionFieldConfiguration<Session27>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 26);
							continue;
						}
						else if (nIndex == 27)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session28>(
								m_pConfig, sSessionKey, 27));
							SessionFieldConfiguration<Session28> fieldConfiguration =
								new SessionFieldConfiguration<Session28>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 27);
							continue;
						}
						else if (nIndex == 28)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session29>(
								m_pConfig, sSessionKey, 28));
							SessionFieldConfiguration<Session29> fieldConfiguration =
								new SessionFieldConfiguration<Session29>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 28);
							continue;
						}
						else if (nIndex == 29)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session30>(
								m_pConfig, sSessionKey, 29));
							SessionFieldConfiguration<Session30> fieldConfiguration =
								new SessionFieldConfiguration<Session30>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 29);
							continue;
						}
						else if (nIndex == 30)
						{
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session31>(
								m_pConfig, sSessionKey, 30));
							SessionFieldConfiguration<Session31> fieldConfiguration =
								new SessionFieldConfiguration<Session31>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 30);
							continue;
						}
						else if (nIndex == 31)
						{
							// Index 31 is the last branch. With INT_SESSION_COUNT at 32, every
							// session key probed has a branch that handles it.
							modelBuilder.ApplyConfiguration(new SessionEntityConfiguration<Session32>(
								m_pConfig, sSessionKey, 31));
							SessionFieldConfiguration<Session32> fieldConfiguration =
								new SessionFieldConfiguration<Session32>();
							fieldConfiguration.configure(m_pConfig, sSessionKey, modelBuilder, 31);
							continue;
						}
					}
                }

                /* Process the drop downs. */

                for (int nIndex = 0; nIndex < INT_SESSION_COUNT; ++nIndex)
                {
                    /* Get the drop down mapping override configuration. */

                    string sSessionKeyDD = string.Format(FMT_CFG_OVERRIDE_SESSION_DD, nSessionNumber, nIndex + 1);
                    // Drop-down keys for an entry are probed after all of its session keys, for
                    // example DataMappingOverride:0:Session1_DD for index 0.
                    IConfigurationSection pCfgSectionDD = m_pConfig.GetSection(sSessionKeyDD);
                    // As with sessions, only a key that has children configures the drop-down
                    // table; an absent key leaves it on the default mapping.
                    if (pCfgSectionDD.GetChildren().Count() > 0)
                    {
                        /* This session index has a data mapping override configuration. */

                        if (nIndex == 0)
                        {
                            // Session1_DD gets its entity-level mapping first. The drop-down field
                            // pass then ignores whichever of rec_id, DisplayValue, FilterValue and
                            // DBValue the entry does not name.
                            modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session1_DD>(
                                m_pConfig, sSessionKeyDD, 0));

                            DropDownFieldConfiguration<Session1_DD> fieldConfiguration =
                                new DropDownFieldConfiguration<Session1_DD>();
                            fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 0);
                            continue;
                        }
						else if (nIndex == 1)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session2_DD>(
								m_pConfig, sSessionKeyDD, 1));

							DropDownFieldConfiguration<Session2_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session2_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 1);
							continue;
						}
						else if (nIndex == 2)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session3_DD>(
								m_pConfig, sSessionKeyDD, 2));

							DropDownFieldConfiguration<Session3_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session3_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 2);
							continue;
						}
						else if (nIndex == 3)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session4_DD>(
								m_pConfig, sSessionKeyDD, 3));

							DropDownFieldConfiguration<Session4_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session4_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 3);
							continue;
						}
						else if (nIndex == 4)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session5_DD>(
								m_pConfig, sSessionKeyDD, 4));

							DropDownFieldConfiguration<Session5_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session5_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 4);
							continue;
						}
						else if (nIndex == 5)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session6_DD>(
								m_pConfig, sSessionKeyDD, 5));

							DropDownFieldConfiguration<Session6_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session6_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 5);
							continue;
						}
						else if (nIndex == 6)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session7_DD>(
								m_pConfig, sSessionKeyDD, 6));

							DropDownFieldConfiguration<Session7_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session7_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 6);
							continue;
						}
						else if (nIndex == 7)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session8_DD>(
								m_pConfig, sSessionKeyDD, 7));

							DropDownFieldConfiguration<Session8_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session8_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 7);
							continue;
						}
						else if (nIndex == 8)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session9_DD>(
								m_pConfig, sSessionKeyDD, 8));

							DropDownFieldConfiguration<Session9_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session9_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 8);
							continue;
						}
						else if (nIndex == 9)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session10_DD>(
								m_pConfig, sSessionKeyDD, 9));

							DropDownFieldConfiguration<Session10_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session10_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 9);
							continue;
						}
						else if (nIndex == 10)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session11_DD>(
								m_pConfig, sSessionKeyDD, 10));

							DropDownFieldConfiguration<Session11_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session11_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 10);
							continue;
						}
						else if (nIndex == 11)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session12_DD>(
								m_pConfig, sSessionKeyDD, 11));

							DropDownFieldConfiguration<Session12_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session12_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 11);
							continue;
						}
						else if (nIndex == 12)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session13_DD>(
								m_pConfig, sSessionKeyDD, 12));

							DropDownFieldConfiguration<Session13_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session13_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 12);
							continue;
						}
						else if (nIndex == 13)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session14_DD>(
								m_pConfig, sSessionKeyDD, 13));

							DropDownFieldConfiguration<Session14_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session14_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 13);
							continue;
						}
						else if (nIndex == 14)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session15_DD>(
								m_pConfig, sSessionKeyDD, 14));

							DropDownFieldConfiguration<Session15_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session15_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 14);
							continue;
						}
						else if (nIndex == 15)
						{
							// Index 15 maps to Session16_DD here and in getDropDownTypeByIndex.
							// The two must agree, because getMappedTableName looks up the type
							// that switch returns to read back the overridden table name.
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session16_DD>(
								m_pConfig, sSessionKeyDD, 15));

							DropDownFieldConfiguration<Session16_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session16_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 15);
							continue;
						}
						else if (nIndex == 16)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session17_DD>(
								m_pConfig, sSessionKeyDD, 16));

							DropDownFieldConfiguration<Session17_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session17_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 16);
							continue;
						}
						else if (nIndex == 17)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session18_DD>(
								m_pConfig, sSessionKeyDD, 17));

							DropDownFieldConfiguration<Session18_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session18_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 17);
							continue;
						}
						else if (nIndex == 18)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session19_DD>(
								m_pConfig, sSessionKeyDD, 18));

							DropDownFieldConfiguration<Session19_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session19_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 18);
							continue;
						}
						else if (nIndex == 19)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session20_DD>(
								m_pConfig, sSessionKeyDD, 19));

							DropDownFieldConfiguration<Session20_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session20_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 19);
							continue;
						}
						else if (nIndex == 20)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session21_DD>(
								m_pConfig, sSessionKeyDD, 20));

							DropDownFieldConfiguration<Session21_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session21_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 20);
							continue;
						}
						else if (nIndex == 21)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session22_DD>(
								m_pConfig, sSessionKeyDD, 21));

							DropDownFieldConfiguration<Session22_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session22_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 21);
							continue;
						}
						else if (nIndex == 22)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session23_DD>(
								m_pConfig, sSessionKeyDD, 22));

							DropDownFieldConfiguration<Session23_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session23_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 22);
							continue;
						}
						else if (nIndex == 23)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session24_DD>(
								m_pConfig, sSessionKeyDD, 23));

							DropDownFieldConfiguration<Session24_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session24_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 23);
							continue;
						}
						else if (nIndex == 24)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session25_DD>(
								m_pConfig, sSessionKeyDD, 24));

							DropDownFieldConfiguration<Session25_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session25_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 24);
							continue;
						}
						else if (nIndex == 25)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session26_DD>(
								m_pConfig, sSessionKeyDD, 25));

							DropDownFieldConfiguration<Session26_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session26_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 25);
							continue;
						}
						else if (nIndex == 26)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session27_DD>(
								m_pConfig, sSessionKeyDD, 26));

							DropDownFieldConfiguration<Session27_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session27_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 26);
							continue;
						}
						else if (nIndex == 27)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session28_DD>(
								m_pConfig, sSessionKeyDD, 27));

							DropDownFieldConfiguration<Session28_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session28_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 27);
							continue;
						}
						else if (nIndex == 28)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session29_DD>(
								m_pConfig, sSessionKeyDD, 28));

							DropDownFieldConfiguration<Session29_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session29_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 28);
							continue;
						}
						else if (nIndex == 29)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session30_DD>(
								m_pConfig, sSessionKeyDD, 29));

							DropDownFieldConfiguration<Session30_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session30_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 29);
							continue;
						}
						else if (nIndex == 30)
						{
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session31_DD>(
								m_pConfig, sSessionKeyDD, 30));

							DropDownFieldConfiguration<Session31_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session31_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 30);
							continue;
						}
						else if (nIndex == 31)
						{
							// Last drop-down branch, index 31, Session32_DD.
							modelBuilder.ApplyConfiguration(new DropDownEntityConfiguration<Session32_DD>(
								m_pConfig, sSessionKeyDD, 31));

							DropDownFieldConfiguration<Session32_DD> fieldConfiguration =
								new DropDownFieldConfiguration<Session32_DD>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyDD, modelBuilder, 31);
							continue;
						}
					}
                }

                /* Process the blobs. */

                for (int nIndex = 0; nIndex < INT_SESSION_COUNT; ++nIndex)
                {
                    /* Get the blob mapping override configuration. */

                    string sSessionKeyBlob = string.Format(FMT_CFG_OVERRIDE_SESSION_BLOB, nSessionNumber, nIndex + 1);
                    // Blob keys are probed last for each entry and end in _Blob, for example
                    // DataMappingOverride:0:Session5_Blob for index 4.
                    IConfigurationSection pCfgSectionBlob = m_pConfig.GetSection(sSessionKeyBlob);
                    // Same test as for sessions: only a key that has children configures the blob
                    // table.
                    if (pCfgSectionBlob.GetChildren().Count() > 0)
                    {
                        /* This session index has a data mapping override configuration. */

                        if (nIndex == 0)
                        {
                            // Session1_Blob gets its entity-level mapping first. The blob field
                            // pass then ignores whichever of rec_id, key_id, field_index and blob
                            // the entry leaves out.
                            modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session1_Blob>(
                                m_pConfig, sSessionKeyBlob, 0));
                            BlobFieldConfiguration<Session1_Blob> fieldConfiguration =
                                new BlobFieldConfiguration<Session1_Blob>();
                            fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 0);
                            continue;
                        }
						else if (nIndex == 1)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session2_Blob>(
								m_pConfig, sSessionKeyBlob, 1));
							BlobFieldConfiguration<Session2_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session2_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 1);
							continue;
						}
						else if (nIndex == 2)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session3_Blob>(
								m_pConfig, sSessionKeyBlob, 2));
							BlobFieldConfiguration<Session3_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session3_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 2);
							continue;
						}
						else if (nIndex == 3)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session4_Blob>(
								m_pConfig, sSessionKeyBlob, 3));
							BlobFieldConfiguration<Session4_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session4_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 3);
							continue;
						}
						else if (nIndex == 4)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session5_Blob>(
								m_pConfig, sSessionKeyBlob, 4));
							BlobFieldConfiguration<Session5_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session5_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 4);
							continue;
						}
						else if (nIndex == 5)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session6_Blob>(
								m_pConfig, sSessionKeyBlob, 5));
							BlobFieldConfiguration<Session6_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session6_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 5);
							continue;
						}
						else if (nIndex == 6)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session7_Blob>(
								m_pConfig, sSessionKeyBlob, 6));
							BlobFieldConfiguration<Session7_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session7_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 6);
							continue;
						}
						else if (nIndex == 7)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session8_Blob>(
								m_pConfig, sSessionKeyBlob, 7));
							BlobFieldConfiguration<Session8_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session8_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 7);
							continue;
						}
						else if (nIndex == 8)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session9_Blob>(
								m_pConfig, sSessionKeyBlob, 8));
							BlobFieldConfiguration<Session9_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session9_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 8);
							continue;
						}
						else if (nIndex == 9)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session10_Blob>(
								m_pConfig, sSessionKeyBlob, 9));
							BlobFieldConfiguration<Session10_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session10_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 9);
							continue;
						}
						else if (nIndex == 10)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session11_Blob>(
								m_pConfig, sSessionKeyBlob, 10));
							BlobFieldConfiguration<Session11_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session11_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 10);
							continue;
						}
						else if (nIndex == 11)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session12_Blob>(
								m_pConfig, sSessionKeyBlob, 11));
							BlobFieldConfiguration<Session12_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session12_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 11);
							continue;
						}
						else if (nIndex == 12)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session13_Blob>(
								m_pConfig, sSessionKeyBlob, 12));
							BlobFieldConfiguration<Session13_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session13_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 12);
							continue;
						}
						else if (nIndex == 13)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session14_Blob>(
								m_pConfig, sSessionKeyBlob, 13));
							BlobFieldConfiguration<Session14_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session14_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 13);
							continue;
						}
						else if (nIndex == 14)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session15_Blob>(
								m_pConfig, sSessionKeyBlob, 14));
							BlobFieldConfiguration<Session15_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session15_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 14);
							continue;
						}
						else if (nIndex == 15)
						{
							// getMappedTableName reaches this type through getBlobTypeByIndex(15).
							// An override applied here therefore changes the name it returns for
							// index 15 when bIsBlobTable is set.
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session16_Blob>(
								m_pConfig, sSessionKeyBlob, 15));
							BlobFieldConfiguration<Session16_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session16_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 15);
							continue;
						}
						else if (nIndex == 16)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session17_Blob>(
								m_pConfig, sSessionKeyBlob, 16));
							BlobFieldConfiguration<Session17_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session17_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 16);
							continue;
						}
						else if (nIndex == 17)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session18_Blob>(
								m_pConfig, sSessionKeyBlob, 17));
							BlobFieldConfiguration<Session18_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session18_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 17);
							continue;
						}
						else if (nIndex == 18)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session19_Blob>(
								m_pConfig, sSessionKeyBlob, 18));
							BlobFieldConfiguration<Session19_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session19_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 18);
							continue;
						}
						else if (nIndex == 19)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session20_Blob>(
								m_pConfig, sSessionKeyBlob, 19));
							BlobFieldConfiguration<Session20_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session20_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 19);
							continue;
						}
						else if (nIndex == 20)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session21_Blob>(
								m_pConfig, sSessionKeyBlob, 20));
							BlobFieldConfiguration<Session21_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session21_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 20);
							continue;
						}
						else if (nIndex == 21)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session22_Blob>(
								m_pConfig, sSessionKeyBlob, 21));
							BlobFieldConfiguration<Session22_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session22_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 21);
							continue;
						}
						else if (nIndex == 22)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session23_Blob>(
								m_pConfig, sSessionKeyBlob, 22));
							BlobFieldConfiguration<Session23_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session23_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 22);
							continue;
						}
						else if (nIndex == 23)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session24_Blob>(
								m_pConfig, sSessionKeyBlob, 23));
							BlobFieldConfiguration<Session24_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session24_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 23);
							continue;
						}
						else if (nIndex == 24)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session25_Blob>(
								m_pConfig, sSessionKeyBlob, 24));
							BlobFieldConfiguration<Session25_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session25_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 24);
							continue;
						}
						else if (nIndex == 25)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session26_Blob>(
								m_pConfig, sSessionKeyBlob, 25));
							BlobFieldConfiguration<Session26_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session26_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 25);
							continue;
						}
						else if (nIndex == 26)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session27_Blob>(
								m_pConfig, sSessionKeyBlob, 26));
							BlobFieldConfiguration<Session27_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session27_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 26);
							continue;
						}
						else if (nIndex == 27)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session28_Blob>(
								m_pConfig, sSessionKeyBlob, 27));
							BlobFieldConfiguration<Session28_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session28_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 27);
							continue;
						}
						else if (nIndex == 28)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session29_Blob>(
								m_pConfig, sSessionKeyBlob, 28));
							BlobFieldConfiguration<Session29_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session29_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 28);
							continue;
						}
						else if (nIndex == 29)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session30_Blob>(
								m_pConfig, sSessionKeyBlob, 29));
							BlobFieldConfiguration<Session30_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session30_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 29);
							continue;
						}
						else if (nIndex == 30)
						{
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session31_Blob>(
								m_pConfig, sSessionKeyBlob, 30));
							BlobFieldConfiguration<Session31_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session31_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 30);
							continue;
						}
						else if (nIndex == 31)
						{
							// Last blob branch, index 31, Session32_Blob.
							modelBuilder.ApplyConfiguration(new BlobEntityConfiguration<Session32_Blob>(
								m_pConfig, sSessionKeyBlob, 31));
							BlobFieldConfiguration<Session32_Blob> fieldConfiguration =
								new BlobFieldConfiguration<Session32_Blob>();
							fieldConfiguration.configure(m_pConfig, sSessionKeyBlob, modelBuilder, 31);
							continue;
						}
					}
                }
            }
        }

        /***************************************/
        /***************************************/

        /// <summary>
        /// Runs raw SQL on the concrete set of the given entity type (SessionN, SessionN_DD or
        /// SessionN_Blob), so that its mapped table and column names apply to the rows read, and
        /// returns them as the base type.
        /// </summary>
        public IQueryable<TBase> fromSqlRaw<TBase>(Type tEntity, string sSql)
        {
            // The entity type is known only at run time, so the private generic helper is found by
            // name, closed over tEntity and TBase, and invoked. tEntity must be a class deriving
            // from TBase, or MakeGenericMethod throws ArgumentException. Errors inside the helper
            // reach the caller wrapped in TargetInvocationException. For example,
            // fromSqlRaw<Session>(getSessionTypeByIndex(2), sql) runs sql against Set<Session3>().
            return (IQueryable<TBase>)GetType().GetMethod(nameof(fromSqlRawOnSet), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .MakeGenericMethod(tEntity, typeof(TBase)).Invoke(this, new object[] { sSql });
        }

        /// <summary>
        /// Found through nameof above, so renaming it keeps the lookup in step. Its parameter list
        /// must stay a single string to match the argument array passed to Invoke.
        /// </summary>
        private IQueryable<TBase> fromSqlRawOnSet<TEntity, TBase>(string sSql) where TEntity : class, TBase
        {
            // FromSqlRaw reads rows by the entity's mapped column names, so the SQL must return
            // each mapped column under that name; getMappedFieldName supplies them. Cast only
            // changes the static element type, the rows stay TEntity instances, and nothing runs
            // until the query is enumerated.
            return Set<TEntity>().FromSqlRaw(sSql).Cast<TBase>();
        }

        /***************************************/

        public Type getSessionTypeByIndex(int nIndex)
        {
            // The base type is the result for any index outside 0–31. Session is ignored in the
            // model, so FindEntityType on it returns null and getMappedTableName falls back to its
            // own proposed name.
            Type tSession = typeof(Session);
            switch (nIndex)
            {
                case 0:
                    tSession = typeof(Session1);
                    break;
                case 1:
                    tSession = typeof(Session2);
                    break;
                case 2:
                    tSession = typeof(Session3);
                    break;
                case 3:
                    tSession = typeof(Session4);
                    break;
				case 4:
					tSession = typeof(Session5);
					break;
				case 5:
					tSession = typeof(Session6);
					break;
				case 6:
					tSession = typeof(Session7);
					break;
				case 7:
					tSession = typeof(Session8);
					break;
				case 8:
					tSession = typeof(Session9);
					break;
				case 9:
					tSession = typeof(Session10);
					break;
				case 10:
					tSession = typeof(Session11);
					break;
				case 11:
					tSession = typeof(Session12);
					break;
				case 12:
					tSession = typeof(Session13);
					break;
				case 13:
					tSession = typeof(Session14);
					break;
				case 14:
					tSession = typeof(Session15);
					break;
				case 15:
					tSession = typeof(Session16);
					break;
				case 16:
					tSession = typeof(Session17);
					break;
				case 17:
					tSession = typeof(Session18);
					break;
				case 18:
					tSession = typeof(Session19);
					break;
				case 19:
					tSession = typeof(Session20);
					break;
				case 20:
					tSession = typeof(Session21);
					break;
				case 21:
					tSession = typeof(Session22);
					break;
				case 22:
					tSession = typeof(Session23);
					break;
				case 23:
					tSession = typeof(Session24);
					break;
				case 24:
					tSession = typeof(Session25);
					break;
				case 25:
					tSession = typeof(Session26);
					break;
				case 26:
					tSession = typeof(Session27);
					break;
				case 27:
					tSession = typeof(Session28);
					break;
				case 28:
					tSession = typeof(Session29);
					break;
				case 29:
					tSession = typeof(Session30);
					break;
				case 30:
					tSession = typeof(Session31);
					break;
				case 31:
					tSession = typeof(Session32);
					break;
			}
            return tSession;
        }

        /***************************************/

        public Type getDropDownTypeByIndex(int nIndex)
        {
            // Same index-to-type mapping for drop-down tables. Outside 0–31 it returns DropDown,
            // which has no entity type in the model.
            Type tSessionDD = typeof(DropDown);
            switch (nIndex)
            {
                case 0:
                    tSessionDD = typeof(Session1_DD);
                    break;
                case 1:
                    tSessionDD = typeof(Session2_DD);
                    break;
                case 2:
                    tSessionDD = typeof(Session3_DD);
                    break;
                case 3:
                    tSessionDD = typeof(Session4_DD);
                    break;
				case 4:
					tSessionDD = typeof(Session5_DD);
					break;
				case 5:
					tSessionDD = typeof(Session6_DD);
					break;
				case 6:
					tSessionDD = typeof(Session7_DD);
					break;
				case 7:
					tSessionDD = typeof(Session8_DD);
					break;
				case 8:
					tSessionDD = typeof(Session9_DD);
					break;
				case 9:
					tSessionDD = typeof(Session10_DD);
					break;
				case 10:
					tSessionDD = typeof(Session11_DD);
					break;
				case 11:
					tSessionDD = typeof(Session12_DD);
					break;
				case 12:
					tSessionDD = typeof(Session13_DD);
					break;
				case 13:
					tSessionDD = typeof(Session14_DD);
					break;
				case 14:
					tSessionDD = typeof(Session15_DD);
					break;
				case 15:
					tSessionDD = typeof(Session16_DD);
					break;
				case 16:
					tSessionDD = typeof(Session17_DD);
					break;
				case 17:
					tSessionDD = typeof(Session18_DD);
					break;
				case 18:
					tSessionDD = typeof(Session19_DD);
					break;
				case 19:
					tSessionDD = typeof(Session20_DD);
					break;
				case 20:
					tSessionDD = typeof(Session21_DD);
					break;
				case 21:
					tSessionDD = typeof(Session22_DD);
					break;
				case 22:
					tSessionDD = typeof(Session23_DD);
					break;
				case 23:
					tSessionDD = typeof(Session24_DD);
					break;
				case 24:
					tSessionDD = typeof(Session25_DD);
					break;
				case 25:
					tSessionDD = typeof(Session26_DD);
					break;
				case 26:
					tSessionDD = typeof(Session27_DD);
					break;
				case 27:
					tSessionDD = typeof(Session28_DD);
					break;
				case 28:
					tSessionDD = typeof(Session29_DD);
					break;
				case 29:
					tSessionDD = typeof(Session30_DD);
					break;
				case 30:
					tSessionDD = typeof(Session31_DD);
					break;
				case 31:
					tSessionDD = typeof(Session32_DD);
					break;
			}
            return tSessionDD;
        }

        /***************************************/

        public Type getBlobTypeByIndex(int nIndex)
        {
            // Same mapping for blob tables. Outside 0–31 it returns Models.Blob, which is likewise
            // ignored in the model.
            Type tBlob = typeof(Models.Blob);
            switch (nIndex)
            {
                case 0:
                    tBlob = typeof(Models.Session1_Blob);
                    break;
                case 1:
                    tBlob = typeof(Models.Session2_Blob);
                    break;
                case 2:
                    tBlob = typeof(Models.Session3_Blob);
                    break;
                case 3:
                    tBlob = typeof(Models.Session4_Blob);
                    break;
				case 4:
					tBlob = typeof(Models.Session5_Blob);
					break;
				case 5:
					tBlob = typeof(Models.Session6_Blob);
					break;
				case 6:
					tBlob = typeof(Models.Session7_Blob);
					break;
				case 7:
					tBlob = typeof(Models.Session8_Blob);
					break;
				case 8:
					tBlob = typeof(Models.Session9_Blob);
					break;
				case 9:
					tBlob = typeof(Models.Session10_Blob);
					break;
				case 10:
					tBlob = typeof(Models.Session11_Blob);
					break;
				case 11:
					tBlob = typeof(Models.Session12_Blob);
					break;
				case 12:
					tBlob = typeof(Models.Session13_Blob);
					break;
				case 13:
					tBlob = typeof(Models.Session14_Blob);
					break;
				case 14:
					tBlob = typeof(Models.Session15_Blob);
					break;
				case 15:
					tBlob = typeof(Models.Session16_Blob);
					break;
				case 16:
					tBlob = typeof(Models.Session17_Blob);
					break;
				case 17:
					tBlob = typeof(Models.Session18_Blob);
					break;
				case 18:
					tBlob = typeof(Models.Session19_Blob);
					break;
				case 19:
					tBlob = typeof(Models.Session20_Blob);
					break;
				case 20:
					tBlob = typeof(Models.Session21_Blob);
					break;
				case 21:
					tBlob = typeof(Models.Session22_Blob);
					break;
				case 22:
					tBlob = typeof(Models.Session23_Blob);
					break;
				case 23:
					tBlob = typeof(Models.Session24_Blob);
					break;
				case 24:
					tBlob = typeof(Models.Session25_Blob);
					break;
				case 25:
					tBlob = typeof(Models.Session26_Blob);
					break;
				case 26:
					tBlob = typeof(Models.Session27_Blob);
					break;
				case 27:
					tBlob = typeof(Models.Session28_Blob);
					break;
				case 28:
					tBlob = typeof(Models.Session29_Blob);
					break;
				case 29:
					tBlob = typeof(Models.Session30_Blob);
					break;
				case 30:
					tBlob = typeof(Models.Session31_Blob);
					break;
				case 31:
					tBlob = typeof(Models.Session32_Blob);
					break;
			}
            return tBlob;
        }

        /***************************************/

        public IQueryable<Session> getSessionByIndex(int nIndex)
        {
            // Stays null for an index outside 0–31, so callers must check the result before
            // composing on it. Each case only builds a query; nothing touches the database until
            // it is enumerated.
            IQueryable<Session> sessionEntries = null;
            switch (nIndex)
            {
                case 0:
                    sessionEntries = Session1.Cast<Session>();
                    break;
                case 1:
                    sessionEntries = Session2.Cast<Session>();
                    break;
                case 2:
                    sessionEntries = Session3.Cast<Session>();
                    break;
                case 3:
                    sessionEntries = Session4.Cast<Session>();
                    break;
				case 4:
					sessionEntries = Session5.Cast<Session>();
					break;
				case 5:
					sessionEntries = Session6.Cast<Session>();
					break;
				case 6:
					sessionEntries = Session7.Cast<Session>();
					break;
				case 7:
					sessionEntries = Session8.Cast<Session>();
					break;
				case 8:
					sessionEntries = Session9.Cast<Session>();
					break;
				case 9:
					sessionEntries = Session10.Cast<Session>();
					break;
				case 10:
					sessionEntries = Session11.Cast<Session>();
					break;
				case 11:
					sessionEntries = Session12.Cast<Session>();
					break;
				case 12:
					sessionEntries = Session13.Cast<Session>();
					break;
				case 13:
					sessionEntries = Session14.Cast<Session>();
					break;
				case 14:
					sessionEntries = Session15.Cast<Session>();
					break;
				case 15:
					sessionEntries = Session16.Cast<Session>();
					break;
				case 16:
					sessionEntries = Session17.Cast<Session>();
					break;
				case 17:
					sessionEntries = Session18.Cast<Session>();
					break;
				case 18:
					sessionEntries = Session19.Cast<Session>();
					break;
				case 19:
					sessionEntries = Session20.Cast<Session>();
					break;
				case 20:
					sessionEntries = Session21.Cast<Session>();
					break;
				case 21:
					sessionEntries = Session22.Cast<Session>();
					break;
				case 22:
					sessionEntries = Session23.Cast<Session>();
					break;
				case 23:
					sessionEntries = Session24.Cast<Session>();
					break;
				case 24:
					sessionEntries = Session25.Cast<Session>();
					break;
				case 25:
					sessionEntries = Session26.Cast<Session>();
					break;
				case 26:
					sessionEntries = Session27.Cast<Session>();
					break;
				case 27:
					sessionEntries = Session28.Cast<Session>();
					break;
				case 28:
					sessionEntries = Session29.Cast<Session>();
					break;
				case 29:
					sessionEntries = Session30.Cast<Session>();
					break;
				case 30:
					sessionEntries = Session31.Cast<Session>();
					break;
				case 31:
					sessionEntries = Session32.Cast<Session>();
					break;
			}
            return sessionEntries;
        }

        /***************************************/

        public IQueryable<DropDown> getDropDownByIndex(int nIndex)
        {
            // Null for an index outside 0–31. Otherwise it is an unexecuted query over the
            // numbered drop-down set, typed as DropDown.
            IQueryable<DropDown> ddEntries = null;
            switch (nIndex)
            {
                case 0:
                    ddEntries = Session1_DD.Cast<DropDown>();
                    break;
                case 1:
                    ddEntries = Session2_DD.Cast<DropDown>();
                    break;
                case 2:
                    ddEntries = Session3_DD.Cast<DropDown>();
                    break;
                case 3:
                    ddEntries = Session4_DD.Cast<DropDown>();
                    break;
				case 4:
					ddEntries = Session5_DD.Cast<DropDown>();
					break;
				case 5:
					ddEntries = Session6_DD.Cast<DropDown>();
					break;
				case 6:
					ddEntries = Session7_DD.Cast<DropDown>();
					break;
				case 7:
					ddEntries = Session8_DD.Cast<DropDown>();
					break;
				case 8:
					ddEntries = Session9_DD.Cast<DropDown>();
					break;
				case 9:
					ddEntries = Session10_DD.Cast<DropDown>();
					break;
				case 10:
					ddEntries = Session11_DD.Cast<DropDown>();
					break;
				case 11:
					ddEntries = Session12_DD.Cast<DropDown>();
					break;
				case 12:
					ddEntries = Session13_DD.Cast<DropDown>();
					break;
				case 13:
					ddEntries = Session14_DD.Cast<DropDown>();
					break;
				case 14:
					ddEntries = Session15_DD.Cast<DropDown>();
					break;
				case 15:
					ddEntries = Session16_DD.Cast<DropDown>();
					break;
				case 16:
					ddEntries = Session17_DD.Cast<DropDown>();
					break;
				case 17:
					ddEntries = Session18_DD.Cast<DropDown>();
					break;
				case 18:
					ddEntries = Session19_DD.Cast<DropDown>();
					break;
				case 19:
					ddEntries = Session20_DD.Cast<DropDown>();
					break;
				case 20:
					ddEntries = Session21_DD.Cast<DropDown>();
					break;
				case 21:
					ddEntries = Session22_DD.Cast<DropDown>();
					break;
				case 22:
					ddEntries = Session23_DD.Cast<DropDown>();
					break;
				case 23:
					ddEntries = Session24_DD.Cast<DropDown>();
					break;
				case 24:
					ddEntries = Session25_DD.Cast<DropDown>();
					break;
				case 25:
					ddEntries = Session26_DD.Cast<DropDown>();
					break;
				case 26:
					ddEntries = Session27_DD.Cast<DropDown>();
					break;
				case 27:
					ddEntries = Session28_DD.Cast<DropDown>();
					break;
				case 28:
					ddEntries = Session29_DD.Cast<DropDown>();
					break;
				case 29:
					ddEntries = Session30_DD.Cast<DropDown>();
					break;
				case 30:
					ddEntries = Session31_DD.Cast<DropDown>();
					break;
				case 31:
					ddEntries = Session32_DD.Cast<DropDown>();
					break;
			}
            return ddEntries;
        }

        /***************************************/

        public IQueryable<Models.Blob> getBlobByIndex(int nIndex)
        {
            // Null for an index outside 0–31. Otherwise it is an unexecuted query over the
            // numbered blob set, typed as Models.Blob.
            IQueryable<Models.Blob> blobEntries = null;
            switch (nIndex)
            {
                case 0:
                    blobEntries = Session1_Blob.Cast<Models.Blob>();
                    break;
                case 1:
                    blobEntries = Session2_Blob.Cast<Models.Blob>();
                    break;
                case 2:
                    blobEntries = Session3_Blob.Cast<Models.Blob>();
                    break;
                case 3:
                    blobEntries = Session4_Blob.Cast<Models.Blob>();
                    break;
				case 4:
					blobEntries = Session5_Blob.Cast<Models.Blob>();
					break;
				case 5:
					blobEntries = Session6_Blob.Cast<Models.Blob>();
					break;
				case 6:
					blobEntries = Session7_Blob.Cast<Models.Blob>();
					break;
				case 7:
					blobEntries = Session8_Blob.Cast<Models.Blob>();
					break;
				case 8:
					blobEntries = Session9_Blob.Cast<Models.Blob>();
					break;
				case 9:
					blobEntries = Session10_Blob.Cast<Models.Blob>();
					break;
				case 10:
					blobEntries = Session11_Blob.Cast<Models.Blob>();
					break;
				case 11:
					blobEntries = Session12_Blob.Cast<Models.Blob>();
					break;
				case 12:
					blobEntries = Session13_Blob.Cast<Models.Blob>();
					break;
				case 13:
					blobEntries = Session14_Blob.Cast<Models.Blob>();
					break;
				case 14:
					blobEntries = Session15_Blob.Cast<Models.Blob>();
					break;
				case 15:
					blobEntries = Session16_Blob.Cast<Models.Blob>();
					break;
				case 16:
					blobEntries = Session17_Blob.Cast<Models.Blob>();
					break;
				case 17:
					blobEntries = Session18_Blob.Cast<Models.Blob>();
					break;
				case 18:
					blobEntries = Session19_Blob.Cast<Models.Blob>();
					break;
				case 19:
					blobEntries = Session20_Blob.Cast<Models.Blob>();
					break;
				case 20:
					blobEntries = Session21_Blob.Cast<Models.Blob>();
					break;
				case 21:
					blobEntries = Session22_Blob.Cast<Models.Blob>();
					break;
				case 22:
					blobEntries = Session23_Blob.Cast<Models.Blob>();
					break;
				case 23:
					blobEntries = Session24_Blob.Cast<Models.Blob>();
					break;
				case 24:
					blobEntries = Session25_Blob.Cast<Models.Blob>();
					break;
				case 25:
					blobEntries = Session26_Blob.Cast<Models.Blob>();
					break;
				case 26:
					blobEntries = Session27_Blob.Cast<Models.Blob>();
					break;
				case 27:
					blobEntries = Session28_Blob.Cast<Models.Blob>();
					break;
				case 28:
					blobEntries = Session29_Blob.Cast<Models.Blob>();
					break;
				case 29:
					blobEntries = Session30_Blob.Cast<Models.Blob>();
					break;
				case 30:
					blobEntries = Session31_Blob.Cast<Models.Blob>();
					break;
				case 31:
					blobEntries = Session32_Blob.Cast<Models.Blob>();
					break;
			}
            return blobEntries;
        }

        /***************************************/

        public int addRowToSession(int nIndex, Session pSessionEntry, bool bUseCachedSave=false)
        {
            // Returned unchanged when the save is deferred, so -1 signals that no key has been
            // read yet.
            int nKeyID = -1;
            switch (nIndex)
            {
                case 0:
                    // The cast throws InvalidCastException unless pSessionEntry is a Session1 or
                    // derives from it. In general index n needs an instance of the type numbered
                    // n+1. Add only starts tracking the row as Added; nothing is written yet.
                    Session1.Add((Session1)pSessionEntry);
                    break;
                case 1:
                    Session2.Add((Session2)pSessionEntry);
                    break;
                case 2:
                    Session3.Add((Session3)pSessionEntry);
                    break;
                case 3:
                    Session4.Add((Session4)pSessionEntry);
                    break;
				case 4:
					Session5.Add((Session5)pSessionEntry);
					break;
				case 5:
					Session6.Add((Session6)pSessionEntry);
					break;
				case 6:
					Session7.Add((Session7)pSessionEntry);
					break;
				case 7:
					Session8.Add((Session8)pSessionEntry);
					break;
				case 8:
					Session9.Add((Session9)pSessionEntry);
					break;
				case 9:
					Session10.Add((Session10)pSessionEntry);
					break;
				case 10:
					Session11.Add((Session11)pSessionEntry);
					break;
				case 11:
					Session12.Add((Session12)pSessionEntry);
					break;
				case 12:
					Session13.Add((Session13)pSessionEntry);
					break;
				case 13:
					Session14.Add((Session14)pSessionEntry);
					break;
				case 14:
					Session15.Add((Session15)pSessionEntry);
					break;
				case 15:
					Session16.Add((Session16)pSessionEntry);
					break;
				case 16:
					Session17.Add((Session17)pSessionEntry);
					break;
				case 17:
					Session18.Add((Session18)pSessionEntry);
					break;
				case 18:
					Session19.Add((Session19)pSessionEntry);
					break;
				case 19:
					Session20.Add((Session20)pSessionEntry);
					break;
				case 20:
					Session21.Add((Session21)pSessionEntry);
					break;
				case 21:
					Session22.Add((Session22)pSessionEntry);
					break;
				case 22:
					Session23.Add((Session23)pSessionEntry);
					break;
				case 23:
					Session24.Add((Session24)pSessionEntry);
					break;
				case 24:
					Session25.Add((Session25)pSessionEntry);
					break;
				case 25:
					Session26.Add((Session26)pSessionEntry);
					break;
				case 26:
					Session27.Add((Session27)pSessionEntry);
					break;
				case 27:
					Session28.Add((Session28)pSessionEntry);
					break;
				case 28:
					Session29.Add((Session29)pSessionEntry);
					break;
				case 29:
					Session30.Add((Session30)pSessionEntry);
					break;
				case 30:
					Session31.Add((Session31)pSessionEntry);
					break;
				case 31:
					Session32.Add((Session32)pSessionEntry);
					break;
			}

            int nSaveResult = 0;
            // With bUseCachedSave set, the row stays pending in the change tracker and -1 is
            // returned. A later SaveChanges on this same instance writes it, together with any
            // other pending rows.
            if (bUseCachedSave == false)
            {
                nSaveResult = SaveChanges();
                // rec_id is read after SaveChanges, so a value the database generated and EF wrote
                // back onto the entity is what gets returned. An index outside 0–31 adds nothing,
                // but this still saves other pending changes and returns the entry's current
                // rec_id.
                nKeyID = pSessionEntry.rec_id;
            }
            return nKeyID;
        }
        
        /***************************************/

        public int addRowToDropDown(int nIndex, DropDown pDDEntry, bool bUseCachedSave = false)
        {
            // Same flow as addRowToSession for drop-down rows: -1 when the save is deferred,
            // otherwise the entry's rec_id after saving.
            int nKeyID = -1;

            switch (nIndex)
            {
                case 0:
                    // Throws InvalidCastException unless pDDEntry is a Session1_DD; index n needs
                    // the drop-down type numbered n+1.
                    Session1_DD.Add((Session1_DD)pDDEntry);
                    break;
                case 1:
                    Session2_DD.Add((Session2_DD)pDDEntry);
                    break;
                case 2:
                    Session3_DD.Add((Session3_DD)pDDEntry);
                    break;
                case 3:
                    Session4_DD.Add((Session4_DD)pDDEntry);
                    break;
				case 4:
					Session5_DD.Add((Session5_DD)pDDEntry);
					break;
				case 5:
					Session6_DD.Add((Session6_DD)pDDEntry);
					break;
				case 6:
					Session7_DD.Add((Session7_DD)pDDEntry);
					break;
				case 7:
					Session8_DD.Add((Session8_DD)pDDEntry);
					break;
				case 8:
					Session9_DD.Add((Session9_DD)pDDEntry);
					break;
				case 9:
					Session10_DD.Add((Session10_DD)pDDEntry);
					break;
				case 10:
					Session11_DD.Add((Session11_DD)pDDEntry);
					break;
				case 11:
					Session12_DD.Add((Session12_DD)pDDEntry);
					break;
				case 12:
					Session13_DD.Add((Session13_DD)pDDEntry);
					break;
				case 13:
					Session14_DD.Add((Session14_DD)pDDEntry);
					break;
				case 14:
					Session15_DD.Add((Session15_DD)pDDEntry);
					break;
				case 15:
					Session16_DD.Add((Session16_DD)pDDEntry);
					break;
				case 16:
					Session17_DD.Add((Session17_DD)pDDEntry);
					break;
				case 17:
					Session18_DD.Add((Session18_DD)pDDEntry);
					break;
				case 18:
					Session19_DD.Add((Session19_DD)pDDEntry);
					break;
				case 19:
					Session20_DD.Add((Session20_DD)pDDEntry);
					break;
				case 20:
					Session21_DD.Add((Session21_DD)pDDEntry);
					break;
				case 21:
					Session22_DD.Add((Session22_DD)pDDEntry);
					break;
				case 22:
					Session23_DD.Add((Session23_DD)pDDEntry);
					break;
				case 23:
					Session24_DD.Add((Session24_DD)pDDEntry);
					break;
				case 24:
					Session25_DD.Add((Session25_DD)pDDEntry);
					break;
				case 25:
					Session26_DD.Add((Session26_DD)pDDEntry);
					break;
				case 26:
					Session27_DD.Add((Session27_DD)pDDEntry);
					break;
				case 27:
					Session28_DD.Add((Session28_DD)pDDEntry);
					break;
				case 28:
					Session29_DD.Add((Session29_DD)pDDEntry);
					break;
				case 29:
					Session30_DD.Add((Session30_DD)pDDEntry);
					break;
				case 30:
					Session31_DD.Add((Session31_DD)pDDEntry);
					break;
				case 31:
					Session32_DD.Add((Session32_DD)pDDEntry);
					break;
			}

            int nSaveResult = 0;
            // Deferred saves leave the drop-down row tracked as Added until a later SaveChanges on
            // this instance.
            if (bUseCachedSave == false)
            {
                nSaveResult = SaveChanges();
                // Read after the save so a database-generated key written back by EF is returned.
                // An index outside 0–31 still saves and returns the entry's current value.
                nKeyID = pDDEntry.rec_id;
            }
            return nKeyID;
        }
        
        /***************************************/

        public int addRowToBlob(int nIndex, Models.Blob pBlobEntry, bool bUseCachedSave = false)
        {
            // Same flow for blob rows: -1 when the save is deferred, otherwise rec_id after
            // SaveChanges.
            int nKeyID = -1;

            switch (nIndex)
            {
                case 0:
                    // Throws InvalidCastException unless pBlobEntry is a Session1_Blob; index n
                    // needs the blob type numbered n+1.
                    Session1_Blob.Add((Session1_Blob)pBlobEntry);
                    break;
                case 1:
                    Session2_Blob.Add((Session2_Blob)pBlobEntry);
                    break;
                case 2:
                    Session3_Blob.Add((Session3_Blob)pBlobEntry);
                    break;
                case 3:
                    Session4_Blob.Add((Session4_Blob)pBlobEntry);
                    break;
				case 4:
					Session5_Blob.Add((Session5_Blob)pBlobEntry);
					break;
				case 5:
					Session6_Blob.Add((Session6_Blob)pBlobEntry);
					break;
				case 6:
					Session7_Blob.Add((Session7_Blob)pBlobEntry);
					break;
				case 7:
					Session8_Blob.Add((Session8_Blob)pBlobEntry);
					break;
				case 8:
					Session9_Blob.Add((Session9_Blob)pBlobEntry);
					break;
				case 9:
					Session10_Blob.Add((Session10_Blob)pBlobEntry);
					break;
				case 10:
					Session11_Blob.Add((Session11_Blob)pBlobEntry);
					break;
				case 11:
					Session12_Blob.Add((Session12_Blob)pBlobEntry);
					break;
				case 12:
					Session13_Blob.Add((Session13_Blob)pBlobEntry);
					break;
				case 13:
					Session14_Blob.Add((Session14_Blob)pBlobEntry);
					break;
				case 14:
					Session15_Blob.Add((Session15_Blob)pBlobEntry);
					break;
				case 15:
					Session16_Blob.Add((Session16_Blob)pBlobEntry);
					break;
				case 16:
					Session17_Blob.Add((Session17_Blob)pBlobEntry);
					break;
				case 17:
					Session18_Blob.Add((Session18_Blob)pBlobEntry);
					break;
				case 18:
					Session19_Blob.Add((Session19_Blob)pBlobEntry);
					break;
				case 19:
					Session20_Blob.Add((Session20_Blob)pBlobEntry);
					break;
				case 20:
					Session21_Blob.Add((Session21_Blob)pBlobEntry);
					break;
				case 21:
					Session22_Blob.Add((Session22_Blob)pBlobEntry);
					break;
				case 22:
					Session23_Blob.Add((Session23_Blob)pBlobEntry);
					break;
				case 23:
					Session24_Blob.Add((Session24_Blob)pBlobEntry);
					break;
				case 24:
					Session25_Blob.Add((Session25_Blob)pBlobEntry);
					break;
				case 25:
					Session26_Blob.Add((Session26_Blob)pBlobEntry);
					break;
				case 26:
					Session27_Blob.Add((Session27_Blob)pBlobEntry);
					break;
				case 27:
					Session28_Blob.Add((Session28_Blob)pBlobEntry);
					break;
				case 28:
					Session29_Blob.Add((Session29_Blob)pBlobEntry);
					break;
				case 29:
					Session30_Blob.Add((Session30_Blob)pBlobEntry);
					break;
				case 30:
					Session31_Blob.Add((Session31_Blob)pBlobEntry);
					break;
				case 31:
					Session32_Blob.Add((Session32_Blob)pBlobEntry);
					break;
			}

            int nSaveResult = 0;
            // A deferred blob row is written only by a later SaveChanges on this instance,
            // possibly together with session and drop-down rows added the same way.
            if (bUseCachedSave == false)
            {
                nSaveResult = SaveChanges();
                // Read after the save so a key generated by the database and written back by EF is
                // what the caller receives.
                nKeyID = pBlobEntry.rec_id;
            }
            return nKeyID;
        }
        
        /***************************************/
        /***************************************/

        public DbParameter getDbParameter(string sFieldName, object sValue)
        {
            // Stays null for any provider other than SQLite or SQL Server, so callers must handle
            // a null parameter.
            DbParameter pDbParameter = null;
            if (Database.IsSqlite())
            {
                // The '@' prefix is added here, so sFieldName is passed bare and the SQL refers to
                // @name. For example, getDbParameter("rec_id", 5) pairs with @rec_id in the
                // command text.
                pDbParameter = new SqliteParameter("@" + sFieldName, sValue);
            }
            else if (Database.IsSqlServer())
            {
                // SQL Server parameter from System.Data.SqlClient, built the same way with the '@'
                // prefix.
                pDbParameter = new System.Data.SqlClient.SqlParameter("@" + sFieldName, sValue);
            }
            return pDbParameter;
        }

        /***************************************/

        public string getMappedTableName(int nSessionIndex, bool bIsDropDownTable=false, bool bIsBlobTable=false)
        {
            // Default name used when the model has no entity for the index: index 4 gives
            // Session5, Session5_DD or Session5_Blob. If both flags are set, the drop-down name
            // wins, both here and in the lookup below.
            string sNameProposal = string.Format("Session{0}", nSessionIndex + 1);
            if (bIsDropDownTable)
            {
                sNameProposal = string.Format("Session{0}_DD", nSessionIndex + 1);
            }
            else if (bIsBlobTable)
            {
                sNameProposal = string.Format("Session{0}_Blob", nSessionIndex + 1);
            }
            
            // The session type is looked up first and replaced when a flag asks for the drop-down
            // or blob table instead.
            IEntityType et = Model.FindEntityType(getSessionTypeByIndex(nSessionIndex));
            if (bIsDropDownTable)
            {
                et = Model.FindEntityType(getDropDownTypeByIndex(nSessionIndex));
            }
            else if (bIsBlobTable)
            {
                et = Model.FindEntityType(getBlobTypeByIndex(nSessionIndex));
            }

            // Only an index outside 0–31 lands on an ignored base type and misses; index 40
            // returns the proposal Session41. For a table without an override, the default mapping
            // names it after its DbSet property, which matches the proposal.
            if (et != null)
            {
                sNameProposal = et.GetTableName();
            }
            return sNameProposal;
        }

        /***************************************/

        public string getMappedFieldName(int nSessionIndex, string sFieldName, bool bDropDownTable = false)
        {
            // Null when the name is not a mapped property of the chosen type, including one an
            // override ignored. For example, Field7 gives null when the entry names only Field1.
            // Only session and drop-down tables can be searched here; there is no blob flag.
            string sFieldProposal = null;
            IEntityType et = Model.FindEntityType(getSessionTypeByIndex(nSessionIndex));
            if (bDropDownTable)
            {
                et = Model.FindEntityType(getDropDownTypeByIndex(nSessionIndex));
            }

            if (et != null)
            {
                // Names are compared ordinally and case-sensitively against the CLR property
                // names, so 'field1' does not find Field1. Ignored properties are absent from
                // GetProperties.
                foreach (IProperty pi in et.GetProperties())
                {
                    if (pi.Name.Equals(sFieldName))
                    {
                        // Gives the column name as configured, or EF Core's default for the
                        // property when nothing overrides it.
                        sFieldProposal = pi.GetColumnName();
                        break;
                    }
                }
            }
            return sFieldProposal;
        }

        /***************************************/
        /***************************************/

        public class SessionFieldConfiguration<T> where T : class
        {
            /// <summary>
            /// Stateless. OnModelCreating creates one per overridden session table and calls
            /// configure once on it.
            /// </summary>
            public SessionFieldConfiguration()
            {
            }

            /// <summary>
            /// Ignores each of rec_id, Field1–Field100, SyncFlag and key_id that the override's
            /// Fields section does not name. When Fields is missing or empty, nothing is ignored
            /// and every property keeps its default mapping.
            /// </summary>
            public void configure(IConfiguration pCfg, string sBaseKey, ModelBuilder pBuilder, int nSessionIndex)
            {
                // For example, DataMappingOverride:0:Session3 becomes
                // DataMappingOverride:0:Session3:Fields.
                string sSessionDataMappingOverrideKeyBase = sBaseKey + CFG_SECTION_FIELDS;
                IConfigurationSection sessionFieldConfiguration = pCfg.GetSection(sSessionDataMappingOverrideKeyBase);
                // The child count bounds the numbered probes below. Named children such as
                // SyncFlag and key_id add to the count too, so probes past the last numbered entry
                // simply find nothing.
                int nFieldCountOverride = sessionFieldConfiguration.GetChildren().Count();
                if (nFieldCountOverride > 0)
                {
                    /* Handle the base. */

                    bool bFoundRecordIDOverride = false;
                    // Each numbered entry is an object keyed by a property name. rec_id stays
                    // mapped if any entry has rec_id:Name set, for example Fields:0:rec_id:Name.
                    for (int i = 0; i < nFieldCountOverride; ++i)
                    {
                        string sRecordIDFieldOverrideKey = string.Format("{0}:{1}:rec_id:Name",
                            sSessionDataMappingOverrideKeyBase, i);
                        if (pCfg[sRecordIDFieldOverrideKey] != null)
                        {
                            bFoundRecordIDOverride = true;
							break;
                        }
                    }
                    if (!bFoundRecordIDOverride)
                    {
                        // Once ignored, rec_id is neither read nor written for this table, and
                        // getMappedFieldName returns null for it.
                        pBuilder.Entity<T>().Ignore("rec_id");
                    }

                    /* Handle the fields 1-100. */

                    for (int i = 0; i < INT_SESSIONFIELD_COUNT; ++i)
                    {
                        // Field names are 1-based: i = 0 probes Field1 and i = 99 probes Field100.
                        string sFieldName = string.Format("Field{0}", i + 1);
                        bool bFoundFieldApplied = false;
                        // Suppose Fields:0:Field1:Name and Fields:1:Field4:Name are set. The count
                        // is 2, Field1 is found at j = 0 and Field4 at j = 1. The other 98 fields
                        // are ignored, and so is rec_id.
                        for (int j = 0; j < nFieldCountOverride; ++j)
                        {
                            string configKey = string.Format("{0}:{1}:{2}:Name",
                                sSessionDataMappingOverrideKeyBase, j, sFieldName);
                            if (pCfg[configKey] != null)
                            {
                                bFoundFieldApplied = true;
                                break;
                            }
                        }
                        // Ignoring a field by name drops its column from every query and insert EF
                        // Core builds for this table.
                        if (!bFoundFieldApplied)
                        {
                            pBuilder.Entity<T>().Ignore(sFieldName);
                        }
                    }

                    /* Handle the base. */

                    string sSyncFlagConfigKey = string.Format("{0}:SyncFlag", sSessionDataMappingOverrideKeyBase);
                    // SyncFlag and key_id are probed as plain values directly under Fields, not
                    // inside a numbered entry, so Fields:SyncFlag must hold a value. A SyncFlag
                    // given as a section with children reads as null here, and the property is
                    // ignored.
                    if (pCfg[sSyncFlagConfigKey] == null)
                    {
                        pBuilder.Entity<T>().Ignore("SyncFlag");
                    }

                    string sKeyIDConfigKey = string.Format("{0}:key_id", sSessionDataMappingOverrideKeyBase);
                    // Same rule for key_id: Fields:key_id must carry a value for the property to
                    // stay mapped.
                    if (pCfg[sKeyIDConfigKey] == null)
                    {
                        pBuilder.Entity<T>().Ignore("key_id");
                    }
                }
            }
        }

        /***************************************/

        public class DropDownFieldConfiguration<T> where T : class
        {
            /// <summary>
            /// Stateless drop-down counterpart, created once per overridden SessionN_DD table.
            /// </summary>
            public DropDownFieldConfiguration()
            {
            }

            /// <summary>
            /// Same scheme as the session field pass, over rec_id, DisplayValue, FilterValue and
            /// DBValue. With an empty or missing Fields section nothing is ignored.
            /// </summary>
            public void configure(IConfiguration pCfg, string sBaseKey, ModelBuilder pBuilder, int nSessionIndex)
            {
                string sSessionDataMappingOverrideKeyBase = sBaseKey + CFG_SECTION_FIELDS;
                IConfigurationSection sessionFieldConfiguration = pCfg.GetSection(sSessionDataMappingOverrideKeyBase);
                int nFieldCountOverride = sessionFieldConfiguration.GetChildren().Count();
                if (nFieldCountOverride > 0)
                {
                    /* Handle the base. */

                    bool bFoundRecordIDOverride = false;
                    // rec_id stays mapped only if some numbered entry has rec_id:Name; otherwise
                    // the drop-down table loses it.
                    for (int i = 0; i < nFieldCountOverride; ++i)
                    {
                        string sRecordIDFieldOverrideKey = string.Format("{0}:{1}:rec_id:Name",
                            sSessionDataMappingOverrideKeyBase, i);
                        if (pCfg[sRecordIDFieldOverrideKey] != null)
                        {
                            bFoundRecordIDOverride = true;
							break;
                        }
                    }
                    if (!bFoundRecordIDOverride)
                    {
                        pBuilder.Entity<T>().Ignore("rec_id");
                    }

                    /* Handle the fields for DropDown. */

                    string sFieldName = "DisplayValue";
                    // Each of the three value properties is searched separately over all numbered
                    // entries. With Fields:0:DisplayValue:Name and Fields:1:DBValue:Name set, only
                    // FilterValue and rec_id are ignored.
                    bool bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }

                    // The flag is reset before each search, so a hit on the previous property does
                    // not carry over to this one.
                    sFieldName = "FilterValue";
                    bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }

                    // Last of the three searches; DBValue stays mapped only if some entry has
                    // DBValue:Name.
                    sFieldName = "DBValue";
                    bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }
                }
            }
        }

        /***************************************/

        public class BlobFieldConfiguration<T> where T : class
        {
            /// <summary>
            /// Stateless blob counterpart, created once per overridden SessionN_Blob table.
            /// </summary>
            public BlobFieldConfiguration()
            {
            }

            /// <summary>
            /// Same scheme for blob tables, over rec_id, key_id, field_index and blob. Unlike the
            /// session pass, key_id is looked for inside a numbered entry (Fields:n:key_id:Name)
            /// rather than as a plain value under Fields.
            /// </summary>
            public void configure(IConfiguration pCfg, string sBaseKey, ModelBuilder pBuilder, int nSessionIndex)
            {
                string sSessionDataMappingOverrideKeyBase = sBaseKey + CFG_SECTION_FIELDS;
                IConfigurationSection sessionFieldConfiguration = pCfg.GetSection(sSessionDataMappingOverrideKeyBase);
                int nFieldCountOverride = sessionFieldConfiguration.GetChildren().Count();
                if (nFieldCountOverride > 0)
                {
                    /* Handle the base. */

                    bool bFoundRecordIDOverride = false;
                    // rec_id stays mapped only if some numbered entry has rec_id:Name.
                    for (int i = 0; i < nFieldCountOverride; ++i)
                    {
                        string sRecordIDFieldOverrideKey = string.Format("{0}:{1}:rec_id:Name",
                            sSessionDataMappingOverrideKeyBase, i);
                        if (pCfg[sRecordIDFieldOverrideKey] != null)
                        {
                            bFoundRecordIDOverride = true;
							break;
                        }
                    }
                    if (!bFoundRecordIDOverride)
                    {
                        pBuilder.Entity<T>().Ignore("rec_id");
                    }

                    /* Handle the fields. */

                    string sFieldName = "key_id";
                    // An entry list naming only key_id and field_index keeps those two and ignores
                    // rec_id and blob.
                    bool bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }

                    // The flag is reset so the key_id result does not decide field_index.
                    sFieldName = "field_index";
                    bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }

                    // Last property searched; blob stays mapped only if some numbered entry has
                    // blob:Name.
                    sFieldName = "blob";
                    bFoundFieldApplied = false;
                    for (int j = 0; j < nFieldCountOverride; ++j)
                    {
                        string configKey = string.Format("{0}:{1}:{2}:Name",
                            sSessionDataMappingOverrideKeyBase, j, sFieldName);
                        if (pCfg[configKey] != null)
                        {
                            bFoundFieldApplied = true;
                            break;
                        }
                    }
                    if (!bFoundFieldApplied)
                    {
                        pBuilder.Entity<T>().Ignore(sFieldName);
                    }
                }
            }
        }

        /***************************************/
        /***************************************/
    }
}
