/*
 * Defines the initial schema of a user-data database and the entity model that matches it: three
 * fixed tables (AppState, Registration, Users) plus three tables for each numbered session. Up
 * creates every table through CreateRecIdTable, which puts the generated rec_id key first and
 * names its primary key after the table. BuildTargetModel describes the same tables as named
 * entity types with the same columns, nullability and rec_id key. Both loops read SessionCount and
 * SessionFieldCount, so changing either constant changes the created tables and the model
 * together.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;

namespace TracerPlus_DotNetCore.Migrations.TPUserDataDb
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// Prefix for every entity type name in the model; for example, session 7's blob table
        /// becomes the entity "TracerPlus_DotNetCore.Models.Session7_Blob".
        /// </summary>
        private const string ModelNamespace = "TracerPlus_DotNetCore.Models.";
        /// <summary>
        /// Sessions are numbered 1 to 32 inclusive, giving 32 × 3 = 96 session tables; with the
        /// three fixed tables that makes 99.
        /// </summary>
        private const int SessionCount = 32;
        /// <summary>
        /// Each SessionN table gets this many string columns, Field1 through Field100, before
        /// SyncFlag and key_id.
        /// </summary>
        private const int SessionFieldCount = 100;

        /// <summary>
        /// Creates the 99 tables that Down drops: AppState, Registration, Users and, for each of the
        /// 32 sessions, SessionN, SessionN_Blob and SessionN_DD.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            CreateRecIdTable(migrationBuilder, "AppState", table =>
            {
                table.Column<string>(name: "fieldindex", nullable: true);
                table.Column<string>(name: "sessionindex", nullable: true);
                table.Column<string>(name: "value", nullable: true);
                table.Column<string>(name: "variable", nullable: true);
            });

            CreateRecIdTable(migrationBuilder, "Registration", table =>
            {
                table.Column<string>(name: "DeviceId", nullable: true);
                table.Column<string>(name: "OpMode", nullable: true);
                table.Column<string>(name: "RegCode", nullable: true);
            });

            // The loop starts at 1 and includes SessionCount, so names run Session1 to Session32
            // with no Session0.
            for (int session = 1; session <= SessionCount; session++)
            {
                string sessionName = "Session" + session;

                CreateRecIdTable(migrationBuilder, sessionName, table =>
                {
                    for (int field = 1; field <= SessionFieldCount; field++)
                    {
                        // Builds the names Field1 to Field100; every one is a nullable string
                        // column.
                        table.Column<string>(name: "Field" + field, nullable: true);
                    }
                    // SyncFlag and key_id are nullable here, which matches the int? properties in
                    // BuildSessionEntity.
                    table.Column<int>(name: "SyncFlag", nullable: true);
                    table.Column<int>(name: "key_id", nullable: true);
                });

                CreateRecIdTable(migrationBuilder, sessionName + "_Blob", table =>
                {
                    table.Column<string>(name: "blob", nullable: true);
                    table.Column<string>(name: "field_index", nullable: true);
                    // In the blob table key_id is required, unlike the nullable key_id in the
                    // SessionN table.
                    table.Column<int>(name: "key_id", nullable: false);
                });

                CreateRecIdTable(migrationBuilder, sessionName + "_DD", table =>
                {
                    table.Column<string>(name: "DBValue", nullable: true);
                    table.Column<string>(name: "DisplayValue", nullable: true);
                    // FieldIndex is a required int; BuildSessionDropDownEntity declares it as a
                    // non-nullable int to match.
                    table.Column<int>(name: "FieldIndex", nullable: false);
                    table.Column<string>(name: "FilterValue", nullable: true);
                });
            }

            CreateRecIdTable(migrationBuilder, "Users", table =>
            {
                table.Column<string>(name: "password", nullable: true);
                table.Column<string>(name: "sessionmask", nullable: true);
                table.Column<string>(name: "username", nullable: true);
            });
        }

        /// <summary>
        /// Creates a table whose first column is the store-generated int key rec_id, followed by
        /// the columns that addColumns adds.
        /// </summary>
        private static void CreateRecIdTable(MigrationBuilder migrationBuilder, string tableName, Action<ColumnsBuilder> addColumns)
        {
            migrationBuilder.CreateTable(
                name: tableName,
                columns: table =>
                {
                    // The anonymous object has only rec_id, and the constraints lambda reads its
                    // x.rec_id. rec_id carries both the Sqlite autoincrement and the SqlServer
                    // identity (seed 1, step 1) annotations, so it is generated on either
                    // provider.
                    var columns = new
                    {
                        rec_id = table.Column<int>(nullable: false)
                            .Annotation("Sqlite:Autoincrement", true)
                            .Annotation("SqlServer:Identity", "1, 1")
                    };
                    // Runs after rec_id is declared, so rec_id is the first column. The caller's
                    // columns pass their names explicitly, so they need no property in the
                    // returned object.
                    addColumns(table);
                    return columns;
                },
                constraints: table =>
                {
                    // The key name comes from the table name; for the table Session3_DD it is
                    // PK_Session3_DD.
                    table.PrimaryKey("PK_" + tableName, x => x.rec_id);
                });
        }

        /// <summary>
        /// Describes the model this migration produces. Each entity must match its Up table column
        /// for column, including nullability, or the two descriptions disagree.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version string that goes with this model.
            modelBuilder.HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            modelBuilder.Entity(ModelNamespace + "AppState", b =>
            {
                // ValueGeneratedOnAdd matches the identity/autoincrement setting that
                // CreateRecIdTable gives rec_id.
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                b.Property<string>("fieldindex");
                b.Property<string>("sessionindex");
                b.Property<string>("value");
                b.Property<string>("variable");
                b.HasKey("rec_id");
                b.ToTable("AppState");
            });

            modelBuilder.Entity(ModelNamespace + "Registration", b =>
            {
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                b.Property<string>("DeviceId");
                b.Property<string>("OpMode");
                b.Property<string>("RegCode");
                b.HasKey("rec_id");
                b.ToTable("Registration");
            });

            // Same numbering and order as the loop in Up, so each SessionN, SessionN_Blob and
            // SessionN_DD table has a matching entity.
            for (int session = 1; session <= SessionCount; session++)
            {
                string sessionName = "Session" + session;
                BuildSessionEntity(modelBuilder, sessionName);
                BuildSessionBlobEntity(modelBuilder, sessionName + "_Blob");
                BuildSessionDropDownEntity(modelBuilder, sessionName + "_DD");
            }

            modelBuilder.Entity(ModelNamespace + "Users", b =>
            {
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                b.Property<string>("password");
                b.Property<string>("sessionmask");
                b.Property<string>("username");
                b.HasKey("rec_id");
                b.ToTable("Users");
            });
        }

        /// <summary>
        /// Adds the entity for one SessionN table: rec_id, the hundred FieldN strings, then the
        /// nullable SyncFlag and key_id.
        /// </summary>
        private static void BuildSessionEntity(ModelBuilder modelBuilder, string tableName)
        {
            modelBuilder.Entity(ModelNamespace + tableName, b =>
            {
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                for (int field = 1; field <= SessionFieldCount; field++)
                {
                    b.Property<string>("Field" + field);
                }
                // int? here matches nullable: true for SyncFlag and key_id in Up.
                b.Property<int?>("SyncFlag");
                b.Property<int?>("key_id");
                b.HasKey("rec_id");
                b.ToTable(tableName);
                // The discriminator value is the table name itself; for session 5 it is
                // "Session5".
                b.HasDiscriminator().HasValue(tableName);
            });
        }

        /// <summary>
        /// Adds the entity for one SessionN_Blob table, with the same name scheme and discriminator
        /// rule as the session entity.
        /// </summary>
        private static void BuildSessionBlobEntity(ModelBuilder modelBuilder, string tableName)
        {
            modelBuilder.Entity(ModelNamespace + tableName, b =>
            {
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                b.Property<string>("blob");
                b.Property<string>("field_index");
                // A non-nullable int, matching the required key_id column in the blob table.
                b.Property<int>("key_id");
                b.HasKey("rec_id");
                b.ToTable(tableName);
                b.HasDiscriminator().HasValue(tableName);
            });
        }

        /// <summary>
        /// Adds the entity for one SessionN_DD table; only FieldIndex is non-nullable apart from
        /// the key.
        /// </summary>
        private static void BuildSessionDropDownEntity(ModelBuilder modelBuilder, string tableName)
        {
            modelBuilder.Entity(ModelNamespace + tableName, b =>
            {
                b.Property<int>("rec_id").ValueGeneratedOnAdd();
                b.Property<string>("DBValue");
                b.Property<string>("DisplayValue");
                b.Property<int>("FieldIndex");
                b.Property<string>("FilterValue");
                b.HasKey("rec_id");
                b.ToTable(tableName);
                b.HasDiscriminator().HasValue(tableName);
            });
        }
    }
}
