/*
 * Rolls back the user-data database schema by dropping every table listed here, using Entity
 * Framework Core's migration API with the SQLite provider. The one method shown, Down, adds a
 * DropTable operation to the MigrationBuilder it is given for each table. EF Core turns that list
 * into SQL and runs it when the migration is reverted. The tables are AppState, Registration and
 * Users, plus numbered session tables: each number from 1 to 32 has a base table, a _Blob table
 * and a _DD table, so 99 tables are dropped in all.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Metadata;

namespace TracerPlus_DotNetCore.Migrations.TPUserDataDb
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// EF Core calls Down when the database is moved back past this migration, for example when
        /// it is updated to an earlier migration. The builder only collects operations, in the
        /// order they are added, and no SQL runs inside this method. Any extra rollback step placed
        /// here must therefore be a builder operation, not a direct database call.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each name string becomes the target of a DROP statement, so it must match the
            // schema's table name exactly, including the numeric suffix and the _Blob or _DD
            // ending.
            migrationBuilder.DropTable(
                name: "AppState");

            migrationBuilder.DropTable(
                name: "Registration");

            // The session tables are listed in the text order of their names, not in numeric
            // order, so Session1 is followed by Session10 through Session19 and only then by
            // Session2. Each number's three tables stay together: the base name first, then _Blob,
            // then _DD.
            migrationBuilder.DropTable(
                name: "Session1");

            migrationBuilder.DropTable(
                name: "Session1_Blob");

            migrationBuilder.DropTable(
                name: "Session1_DD");

            // Ordering example: "Session10" comes before "Session2" because the eighth characters,
            // '1' and '2', are compared before name length matters.
            migrationBuilder.DropTable(
                name: "Session10");

            migrationBuilder.DropTable(
                name: "Session10_Blob");

            migrationBuilder.DropTable(
                name: "Session10_DD");

            migrationBuilder.DropTable(
                name: "Session11");

            migrationBuilder.DropTable(
                name: "Session11_Blob");

            migrationBuilder.DropTable(
                name: "Session11_DD");

            migrationBuilder.DropTable(
                name: "Session12");

            migrationBuilder.DropTable(
                name: "Session12_Blob");

            migrationBuilder.DropTable(
                name: "Session12_DD");

            migrationBuilder.DropTable(
                name: "Session13");

            migrationBuilder.DropTable(
                name: "Session13_Blob");

            migrationBuilder.DropTable(
                name: "Session13_DD");

            migrationBuilder.DropTable(
                name: "Session14");

            migrationBuilder.DropTable(
                name: "Session14_Blob");

            migrationBuilder.DropTable(
                name: "Session14_DD");

            migrationBuilder.DropTable(
                name: "Session15");

            migrationBuilder.DropTable(
                name: "Session15_Blob");

            migrationBuilder.DropTable(
                name: "Session15_DD");

            migrationBuilder.DropTable(
                name: "Session16");

            migrationBuilder.DropTable(
                name: "Session16_Blob");

            migrationBuilder.DropTable(
                name: "Session16_DD");

            migrationBuilder.DropTable(
                name: "Session17");

            migrationBuilder.DropTable(
                name: "Session17_Blob");

            migrationBuilder.DropTable(
                name: "Session17_DD");

            migrationBuilder.DropTable(
                name: "Session18");

            migrationBuilder.DropTable(
                name: "Session18_Blob");

            migrationBuilder.DropTable(
                name: "Session18_DD");

            migrationBuilder.DropTable(
                name: "Session19");

            migrationBuilder.DropTable(
                name: "Session19_Blob");

            migrationBuilder.DropTable(
                name: "Session19_DD");

            // Session2 appears only here, after Session19, because of that text ordering. In the
            // same way, Session3 follows Session29 and Session4 follows Session32.
            migrationBuilder.DropTable(
                name: "Session2");

            migrationBuilder.DropTable(
                name: "Session2_Blob");

            migrationBuilder.DropTable(
                name: "Session2_DD");

            migrationBuilder.DropTable(
                name: "Session20");

            migrationBuilder.DropTable(
                name: "Session20_Blob");

            migrationBuilder.DropTable(
                name: "Session20_DD");

            migrationBuilder.DropTable(
                name: "Session21");

            migrationBuilder.DropTable(
                name: "Session21_Blob");

            migrationBuilder.DropTable(
                name: "Session21_DD");

            migrationBuilder.DropTable(
                name: "Session22");

            migrationBuilder.DropTable(
                name: "Session22_Blob");

            migrationBuilder.DropTable(
                name: "Session22_DD");

            migrationBuilder.DropTable(
                name: "Session23");

            migrationBuilder.DropTable(
                name: "Session23_Blob");

            migrationBuilder.DropTable(
                name: "Session23_DD");

            migrationBuilder.DropTable(
                name: "Session24");

            migrationBuilder.DropTable(
                name: "Session24_Blob");

            migrationBuilder.DropTable(
                name: "Session24_DD");

            migrationBuilder.DropTable(
                name: "Session25");

            migrationBuilder.DropTable(
                name: "Session25_Blob");

            migrationBuilder.DropTable(
                name: "Session25_DD");

            migrationBuilder.DropTable(
                name: "Session26");

            migrationBuilder.DropTable(
                name: "Session26_Blob");

            migrationBuilder.DropTable(
                name: "Session26_DD");

            migrationBuilder.DropTable(
                name: "Session27");

            migrationBuilder.DropTable(
                name: "Session27_Blob");

            migrationBuilder.DropTable(
                name: "Session27_DD");

            migrationBuilder.DropTable(
                name: "Session28");

            migrationBuilder.DropTable(
                name: "Session28_Blob");

            migrationBuilder.DropTable(
                name: "Session28_DD");

            migrationBuilder.DropTable(
                name: "Session29");

            migrationBuilder.DropTable(
                name: "Session29_Blob");

            migrationBuilder.DropTable(
                name: "Session29_DD");

            migrationBuilder.DropTable(
                name: "Session3");

            migrationBuilder.DropTable(
                name: "Session3_Blob");

            migrationBuilder.DropTable(
                name: "Session3_DD");

            migrationBuilder.DropTable(
                name: "Session30");

            migrationBuilder.DropTable(
                name: "Session30_Blob");

            migrationBuilder.DropTable(
                name: "Session30_DD");

            migrationBuilder.DropTable(
                name: "Session31");

            migrationBuilder.DropTable(
                name: "Session31_Blob");

            migrationBuilder.DropTable(
                name: "Session31_DD");

            // Session32 is the highest number this rollback drops, and its three tables are the
            // last numbered group to start with the digit 3.
            migrationBuilder.DropTable(
                name: "Session32");

            migrationBuilder.DropTable(
                name: "Session32_Blob");

            migrationBuilder.DropTable(
                name: "Session32_DD");

            migrationBuilder.DropTable(
                name: "Session4");

            migrationBuilder.DropTable(
                name: "Session4_Blob");

            migrationBuilder.DropTable(
                name: "Session4_DD");

            migrationBuilder.DropTable(
                name: "Session5");

            migrationBuilder.DropTable(
                name: "Session5_Blob");

            migrationBuilder.DropTable(
                name: "Session5_DD");

            migrationBuilder.DropTable(
                name: "Session6");

            migrationBuilder.DropTable(
                name: "Session6_Blob");

            migrationBuilder.DropTable(
                name: "Session6_DD");

            migrationBuilder.DropTable(
                name: "Session7");

            migrationBuilder.DropTable(
                name: "Session7_Blob");

            migrationBuilder.DropTable(
                name: "Session7_DD");

            migrationBuilder.DropTable(
                name: "Session8");

            migrationBuilder.DropTable(
                name: "Session8_Blob");

            migrationBuilder.DropTable(
                name: "Session8_DD");

            // Session9 closes the numbered groups because '9' sorts after every other leading
            // digit.
            migrationBuilder.DropTable(
                name: "Session9");

            migrationBuilder.DropTable(
                name: "Session9_Blob");

            migrationBuilder.DropTable(
                name: "Session9_DD");

            // Users comes last because 'U' sorts after 'S'. Like AppState and Registration, it is
            // a single table with no _Blob or _DD companion. After this operation, every table
            // named in this method has been queued for removal.
            migrationBuilder.DropTable(
                name: "Users");
        }
    }
}
