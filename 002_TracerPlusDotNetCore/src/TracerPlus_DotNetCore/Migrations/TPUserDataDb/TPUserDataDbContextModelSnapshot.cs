/*
 * Keeps a code copy of the TPUserDataDbContext model as it stood at the latest migration. Entity
 * Framework Core migration tools compare the live model against this copy to work out what the
 * next migration must change. One method builds the whole model: AppState, Registration and Users,
 * plus thirty-two numbered session tables, each followed by a _Blob and a _DD companion, for 99
 * entity types in all. Every entity has an int rec_id primary key that the store generates on
 * insert. Entities and properties are named by string and listed in text order, so Session10
 * through Session19 come before Session2.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Migrations.TPUserDataDb
{
    [DbContext(typeof(TPUserDataDbContext))]
    partial class TPUserDataDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Rebuilds the snapshot model on demand. It only describes tables and columns and never
        /// opens a connection. Each Entity call below adds one entity type, then its properties,
        /// its key and its table name, and for the numbered session families a discriminator value.
        /// The next added migration is the difference between this description and the current
        /// model, so a hand edit here changes what that migration will create or drop.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            // AppState rows hold variable, value, sessionindex and fieldindex as text under their
            // own rec_id. The entity is named by a string rather than a generic type argument, so
            // this method compiles without referring to the model class itself.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.AppState", b =>
                {
                    // ValueGeneratedOnAdd leaves the key to the store. A new AppState entity whose
                    // rec_id is still 0, the int default, is inserted without a key value and
                    // receives the generated one when the save completes.
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    // No IsRequired follows any of these string properties, so all four columns
                    // accept null. fieldindex and sessionindex are strings rather than numbers, so
                    // when ordered, a value such as "10" sorts before "9".
                    b.Property<string>("fieldindex");

                    b.Property<string>("sessionindex");

                    b.Property<string>("value");

                    b.Property<string>("variable");

                    // Only rec_id is keyed and no index is declared, so nothing in the model stops
                    // two rows from sharing the same variable and sessionindex.
                    b.HasKey("rec_id");

                    b.ToTable("AppState");
                });

            // Registration holds DeviceId, OpMode and RegCode as nullable text. Like AppState, it
            // gets no discriminator value. No unique index is declared on DeviceId, so the same
            // device can appear in several rows that differ only in rec_id.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Registration", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    // DeviceId is a plain string column with no length limit set here, so its size
                    // is whatever the provider uses by default for strings.
                    b.Property<string>("DeviceId");

                    b.Property<string>("OpMode");

                    b.Property<string>("RegCode");

                    // The generated rec_id is the only identity a Registration row has in this
                    // model; any lookup by RegCode or DeviceId has to filter on those unkeyed
                    // columns.
                    b.HasKey("rec_id");

                    b.ToTable("Registration");
                });

            // Session1 opens the numbered families. All thirty-two session tables share exactly
            // this shape of 103 properties: the generated rec_id, Field1 to Field100 as nullable
            // strings, and the nullable ints SyncFlag and key_id. Each table is its own entity
            // type, so a column added to one numbered class shows up in the next migration for
            // that table alone. Keeping the families uniform means changing every numbered class
            // together.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session1", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    // The Field properties run in text order, not numeric order: Field1, Field10,
                    // Field100, Field11 and so on, because at the sixth character '1' sorts before
                    // '2'. Each index from 1 to 100 appears exactly once.
                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    // Field100 is the highest index in every session table. It sits third in this
                    // list only because of the text ordering.
                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    // Field2 lands after Field19 for the same reason, so when checking that a
                    // column exists, search for it by name rather than by position.
                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    // SyncFlag is a nullable int, so a row can carry no flag at all. In C# and in
                    // SQL alike, a test such as SyncFlag == 1 is not true for such a row.
                    b.Property<int?>("SyncFlag");

                    // key_id is nullable here but a required int in Session1_Blob, and no
                    // relationship or foreign key is declared between the two. The model itself
                    // therefore enforces no match between a session row and its blob rows.
                    b.Property<int?>("key_id");

                    // rec_id, not key_id, is the primary key, so key_id values may repeat across
                    // rows or be missing entirely.
                    b.HasKey("rec_id");

                    // The table name equals the entity name, so 32 session tables, 32 blob tables
                    // and 32 _DD tables appear in the database under exactly these names.
                    b.ToTable("Session1");

                    // Tags Session1 rows with the discriminator value "Session1", the same text as
                    // its table name. AppState, Registration and Users get no such call.
                    b.HasDiscriminator().HasValue("Session1");
                });

            // Session1_Blob stores one text payload per row in blob, alongside field_index and
            // key_id. The payload column is a string, so binary content has to be turned into text
            // before it can be saved here.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session1_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    // field_index is a string, while the _DD tables key their rows by an int
                    // FieldIndex, so relating the two needs a conversion. Ordering on field_index
                    // also puts "10" before "2".
                    b.Property<string>("field_index");

                    // key_id is a non-nullable int, so every blob row carries a value; an entity
                    // that never sets it is saved with 0.
                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session1_Blob");

                    // The blob tables get their own discriminator text, ending in _Blob, so their
                    // values never collide with those of the main session tables.
                    b.HasDiscriminator().HasValue("Session1_Blob");
                });

            // Session1_DD pairs DBValue with DisplayValue and FilterValue under an int FieldIndex.
            // As with the blob table, no relationship back to Session1 is declared.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session1_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    // FieldIndex is required but not unique, so any number of rows may share one
                    // index. Because it is an int, ordering is numeric: 2 sorts before 10 here,
                    // unlike in field_index.
                    b.Property<int>("FieldIndex");

                    // FilterValue is nullable text with no index, so filtering on it scans
                    // whatever rows the table holds.
                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session1_DD");

                    b.HasDiscriminator().HasValue("Session1_DD");
                });

            // Session10 follows Session1_DD rather than Session2 because the blocks are sorted as
            // text. Its columns match Session1 one for one. Its rec_id values are generated per
            // table, so rec_id 1 here and rec_id 1 in Session1 are unrelated rows.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session10", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session10");

                    // Each family member uses its own name as discriminator text, so this value
                    // differs from Session1's only by a trailing digit. Any change to either
                    // string is seen as a model change by the next migration.
                    b.HasDiscriminator().HasValue("Session10");
                });

            // Session10_Blob is the blob companion of Session10 and has the same three data
            // columns as Session1_Blob. It can be matched to Session10 rows only through equal
            // key_id values, since no navigation is configured.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session10_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session10_Blob");

                    b.HasDiscriminator().HasValue("Session10_Blob");
                });

            // Session10_DD mirrors Session1_DD column for column. The lookup tables exist per
            // session number, so a lookup list needed by several sessions has to be stored in each
            // numbered _DD table separately.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session10_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session10_DD");

                    b.HasDiscriminator().HasValue("Session10_DD");
                });

            // Session11 is third in sort order, after Session1 and Session10. AppState carries a
            // sessionindex column, but like every session table this one has no declared
            // relationship to AppState.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session11", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session11");

                    b.HasDiscriminator().HasValue("Session11");
                });

            // Session11_Blob keeps a required key_id and a nullable blob. No index is declared on
            // key_id in this model, so searching blob rows by key relies on whatever the database
            // provides.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session11_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session11_Blob");

                    b.HasDiscriminator().HasValue("Session11_Blob");
                });

            // Session11_DD has the same four data columns as every _DD table. Its rec_id is
            // generated independently of Session11's, so the two key ranges overlap freely.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session11_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session11_DD");

                    b.HasDiscriminator().HasValue("Session11_DD");
                });

            // Session12 repeats the session shape. None of its hundred Field columns has a maximum
            // length configured, so each takes the provider's default string column type.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session12", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session12");

                    b.HasDiscriminator().HasValue("Session12");
                });

            // Session12_Blob's blob column likewise has no length limit set, so the size of a
            // payload is bounded only by the provider's default string type.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session12_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session12_Blob");

                    b.HasDiscriminator().HasValue("Session12_Blob");
                });

            // Session12_DD keys nothing but rec_id. Two rows with the same FieldIndex and DBValue
            // are accepted as separate records.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session12_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session12_DD");

                    b.HasDiscriminator().HasValue("Session12_DD");
                });

            // Session13 allows a row whose Field columns, SyncFlag and key_id are all null. Such a
            // row still gets a generated rec_id, so an otherwise empty record is valid in this
            // model.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session13", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session13");

                    b.HasDiscriminator().HasValue("Session13");
                });

            // Session13_Blob permits a null blob, so a blob row may exist with only its key_id and
            // field_index filled.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session13_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session13_Blob");

                    b.HasDiscriminator().HasValue("Session13_Blob");
                });

            // Session13_DD allows null in DisplayValue and DBValue. Only FieldIndex and rec_id are
            // guaranteed to hold values.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session13_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session13_DD");

                    b.HasDiscriminator().HasValue("Session13_DD");
                });

            // Session14 stores every Field value as text. A value such as "007" keeps its leading
            // zeros, but comparisons treat it as a string, so "007" is less than "1".
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session14", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session14");

                    b.HasDiscriminator().HasValue("Session14");
                });

            // Session14_Blob's field_index is text too. "07" and "7" count as different indexes
            // unless the code that writes them normalizes the format.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session14_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session14_Blob");

                    b.HasDiscriminator().HasValue("Session14_Blob");
                });

            // Session14_DD's int FieldIndex cannot hold a leading zero, so "07" and "7" both
            // become 7 once converted for a lookup here.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session14_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session14_DD");

                    b.HasDiscriminator().HasValue("Session14_DD");
                });

            // Session15 declares no index besides its primary key. Queries that filter on any
            // Field column read the table without index help unless one is added to the model.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session15", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session15");

                    b.HasDiscriminator().HasValue("Session15");
                });

            // Session15_Blob's required key_id means a blob row saved without setting it gets 0, a
            // value no generated rec_id takes when the store starts numbering at 1.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session15_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session15_Blob");

                    b.HasDiscriminator().HasValue("Session15_Blob");
                });

            // Session15_DD keeps FieldIndex as a plain required int with no range check, so
            // negative or zero indexes are accepted.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session15_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session15_DD");

                    b.HasDiscriminator().HasValue("Session15_DD");
                });

            // In Session16, as in every session table, SyncFlag and key_id are the only non-string
            // data columns; the other hundred data columns are text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session16", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session16");

                    b.HasDiscriminator().HasValue("Session16");
                });

            // Session16_Blob pairs with Session16 only through key_id. Deleting a Session16 row
            // leaves its blob rows in place, because no cascade is declared.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session16_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session16_Blob");

                    b.HasDiscriminator().HasValue("Session16_Blob");
                });

            // Session16_DD rows likewise remain when Session16 rows are removed, since the lookup
            // table has no link to the session table.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session16_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session16_DD");

                    b.HasDiscriminator().HasValue("Session16_DD");
                });

            // Session17 is one of thirty-two families that all carry distinct discriminator
            // values. Across the 96 numbered entity types there are 96 discriminator strings, one
            // per table name.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session17", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session17");

                    b.HasDiscriminator().HasValue("Session17");
                });

            // Session17_Blob's discriminator "Session17_Blob" differs from Session17's only by the
            // suffix, so the suffix alone tells blob rows from session rows.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session17_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session17_Blob");

                    b.HasDiscriminator().HasValue("Session17_Blob");
                });

            // Session17_DD completes the Session17 family of three tables that share a number but
            // nothing else in this model.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session17_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session17_DD");

                    b.HasDiscriminator().HasValue("Session17_DD");
                });

            // Session18 spells its column names exactly as written here, mixed case such as Field1
            // next to lower-case rec_id and key_id. Raw SQL against these tables has to use the
            // same spelling on case-sensitive providers.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session18", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session18");

                    b.HasDiscriminator().HasValue("Session18");
                });

            // Session18_Blob uses lower-case names with underscores, such as field_index and
            // key_id, while the _DD tables use FieldIndex, so column names do not follow one
            // convention across companions.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session18_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session18_Blob");

                    b.HasDiscriminator().HasValue("Session18_Blob");
                });

            // Session18_DD uses upper camel case for all four data columns, DBValue, DisplayValue,
            // FieldIndex and FilterValue.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session18_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session18_DD");

                    b.HasDiscriminator().HasValue("Session18_DD");
                });

            // Session19 closes the run of tables numbered ten to nineteen. Its two companions
            // follow, and only then Session2.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session19", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session19");

                    b.HasDiscriminator().HasValue("Session19");
                });

            // Session19_Blob is the last blob table before the sort order returns to the
            // single-digit Session2.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session19_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session19_Blob");

                    b.HasDiscriminator().HasValue("Session19_Blob");
                });

            // Session19_DD is followed by Session2 because "Session19_DD" sorts before "Session2"
            // as text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session19_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session19_DD");

                    b.HasDiscriminator().HasValue("Session19_DD");
                });

            // Session2 is twelfth in sort order, after Session1 and Session10 through Session19,
            // even though it is the second family by number. Its shape is identical to Session1.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session2", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    // Like every SyncFlag, this one has no default value configured, so a new
                    // Session2 row that never sets it is stored as null rather than 0.
                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session2");

                    b.HasDiscriminator().HasValue("Session2");
                });

            // Session2_Blob follows the same three-column layout as every other blob table, with
            // rec_id generated on add.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session2_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session2_Blob");

                    b.HasDiscriminator().HasValue("Session2_Blob");
                });

            // Session2_DD's rec_id comes from its own table's generation, independent of
            // Session2's and Session2_Blob's keys.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session2_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session2_DD");

                    b.HasDiscriminator().HasValue("Session2_DD");
                });

            // Session20 starts the run of tables numbered twenty to twenty-nine. Across all
            // thirty-two families there are 32 × 100 = 3,200 Field columns.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session20", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session20");

                    b.HasDiscriminator().HasValue("Session20");
                });

            // Session20_Blob has a required key_id, while Session20's key_id is nullable, so a
            // session row without a key can never be matched by any blob row.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session20_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session20_Blob");

                    b.HasDiscriminator().HasValue("Session20_Blob");
                });

            // Session20_DD's FieldIndex is the only integer data column in a _DD table; the other
            // three data columns are text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session20_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session20_DD");

                    b.HasDiscriminator().HasValue("Session20_DD");
                });

            // Session21 has the common shape, so a migration that changes a Field column's type
            // for every family alters 32 tables.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session21", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session21");

                    b.HasDiscriminator().HasValue("Session21");
                });

            // Session21_Blob is a separate table from the other blob tables, so a blob query
            // covers one session number at a time.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session21_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session21_Blob");

                    b.HasDiscriminator().HasValue("Session21_Blob");
                });

            // Session21_DD likewise holds only Session21's lookup rows. Nothing in the model
            // shares a single _DD table between families.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session21_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session21_DD");

                    b.HasDiscriminator().HasValue("Session21_DD");
                });

            // Session22 keeps independent row counts and rec_id sequences from every other
            // numbered table.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session22", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session22");

                    b.HasDiscriminator().HasValue("Session22");
                });

            // Session22_Blob's field_index is nullable text, so a blob row can exist without
            // saying which field it belongs to.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session22_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session22_Blob");

                    b.HasDiscriminator().HasValue("Session22_Blob");
                });

            // Session22_DD cannot have a null FieldIndex. A row that never sets it is saved under
            // index 0.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session22_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session22_DD");

                    b.HasDiscriminator().HasValue("Session22_DD");
                });

            // Session23, like all session tables, lets SyncFlag be null or 0, and the two are
            // different values. A query for SyncFlag == 0 does not return rows whose flag is null.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session23", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session23");

                    b.HasDiscriminator().HasValue("Session23");
                });

            // Session23_Blob cannot hold a null key_id, so every one of its rows can be grouped
            // under some integer key.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session23_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session23_Blob");

                    b.HasDiscriminator().HasValue("Session23_Blob");
                });

            // Session23_DD stores DisplayValue as text independent of DBValue. The model does not
            // require the two to differ or to be present together.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session23_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session23_DD");

                    b.HasDiscriminator().HasValue("Session23_DD");
                });

            // Session24's key_id may be null, unlike the key_id of its blob companion. A session
            // row may exist without any key for blob rows to point at.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session24", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session24");

                    b.HasDiscriminator().HasValue("Session24");
                });

            // Session24_Blob has the same columns as every blob table, so code that reads one blob
            // table can read any of them by table name alone.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session24_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session24_Blob");

                    b.HasDiscriminator().HasValue("Session24_Blob");
                });

            // Session24_DD has the same four data columns and rec_id key as the other lookup
            // tables.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session24_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session24_DD");

                    b.HasDiscriminator().HasValue("Session24_DD");
                });

            // Session25 is referred to by its full name in the TracerPlus_DotNetCore.Models
            // namespace. The migration tools match this string to the model class of that name, so
            // moving or renaming the class shows up as a dropped table and a new one unless the
            // migration is adjusted.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session25", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session25");

                    b.HasDiscriminator().HasValue("Session25");
                });

            // Session25_Blob is matched to its model class by the same full-name string rule.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session25_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session25_Blob");

                    b.HasDiscriminator().HasValue("Session25_Blob");
                });

            // Session25_DD is identified by the same full-name rule, with the _DD suffix part of
            // the class name.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session25_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session25_DD");

                    b.HasDiscriminator().HasValue("Session25_DD");
                });

            // Session26 keeps the uniform 103-property layout, with rec_id as the generated key.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session26", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session26");

                    b.HasDiscriminator().HasValue("Session26");
                });

            // Session26_Blob's rows for one key_id can be many, since key_id is neither a key nor
            // unique here.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session26_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session26_Blob");

                    b.HasDiscriminator().HasValue("Session26_Blob");
                });

            // Session26_DD allows several rows per FieldIndex, which lets one index carry more
            // than one DBValue and DisplayValue pair.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session26_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session26_DD");

                    b.HasDiscriminator().HasValue("Session26_DD");
                });

            // Session27 is another member of the twenty-to-twenty-nine run, identical in columns
            // to Session20 through Session29.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session27", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session27");

                    b.HasDiscriminator().HasValue("Session27");
                });

            // Session27_Blob's field_index and key_id together are not declared unique, so the
            // same field and key may appear in several blob rows.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session27_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session27_Blob");

                    b.HasDiscriminator().HasValue("Session27_Blob");
                });

            // Session27_DD's FilterValue may be null, so a row can exist without any filter text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session27_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session27_DD");

                    b.HasDiscriminator().HasValue("Session27_DD");
                });

            // Session28 declares its Field columns in the same text order as every family, so a
            // column-by-column check between two families can walk the two lists in step.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session28", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session28");

                    b.HasDiscriminator().HasValue("Session28");
                });

            // Session28_Blob follows the common blob layout of key_id, field_index and a text
            // payload.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session28_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session28_Blob");

                    b.HasDiscriminator().HasValue("Session28_Blob");
                });

            // Session28_DD follows the common lookup layout, with FieldIndex required and the
            // three text columns optional.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session28_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session28_DD");

                    b.HasDiscriminator().HasValue("Session28_DD");
                });

            // Session29 ends the twenties. Its companions follow, and then Session3 begins the
            // next run in text order.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session29", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session29");

                    b.HasDiscriminator().HasValue("Session29");
                });

            // Session29_Blob keeps its own rec_id generation, apart from Session29's.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session29_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session29_Blob");

                    b.HasDiscriminator().HasValue("Session29_Blob");
                });

            // Session29_DD precedes Session3 in the list because "Session29_DD" sorts before
            // "Session3" as text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session29_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session29_DD");

                    b.HasDiscriminator().HasValue("Session29_DD");
                });

            // Session3 comes twenty-third in sort order, after the twenties, although it is the
            // third family by number.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session3", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    // key_id is nullable int? here, just as in every session table; only the blob
                    // tables make it required.
                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session3");

                    b.HasDiscriminator().HasValue("Session3");
                });

            // Session3_Blob has the shared blob columns and pairs with Session3 only through
            // matching key_id values.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session3_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session3_Blob");

                    b.HasDiscriminator().HasValue("Session3_Blob");
                });

            // Session3_DD follows, holding Session3's lookup rows keyed by rec_id.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session3_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session3_DD");

                    b.HasDiscriminator().HasValue("Session3_DD");
                });

            // Session30 starts the short run of tables numbered thirty and up, which has only
            // three members: Session30, Session31 and Session32.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session30", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session30");

                    b.HasDiscriminator().HasValue("Session30");
                });

            // Session30_Blob's payload column has the same unbounded string type as the other blob
            // columns.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session30_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session30_Blob");

                    b.HasDiscriminator().HasValue("Session30_Blob");
                });

            // Session30_DD's FieldIndex is numeric, so ordering its rows puts FieldIndex 9 before
            // 30.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session30_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session30_DD");

                    b.HasDiscriminator().HasValue("Session30_DD");
                });

            // Session31 has the common shape, with all Field columns nullable and no defaults.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session31", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session31");

                    b.HasDiscriminator().HasValue("Session31");
                });

            // Session31_Blob's key_id has no default configured beyond the int zero value, so
            // unset keys collect under 0.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session31_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session31_Blob");

                    b.HasDiscriminator().HasValue("Session31_Blob");
                });

            // Session31_DD holds Session31's lookup rows with no link to Session31_Blob either;
            // the three companion tables are independent of each other in this model.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session31_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session31_DD");

                    b.HasDiscriminator().HasValue("Session31_DD");
                });

            // Session32 is the highest-numbered family. A Session33 added to the model would sort
            // between Session32_DD and Session4 in this list.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session32", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    // Field99 is the last Field property in every list, even though Field100 is
                    // the largest index.
                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session32");

                    b.HasDiscriminator().HasValue("Session32");
                });

            // Session32_Blob is the last blob companion by number, though Session4_Blob through
            // Session9_Blob follow it in text order.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session32_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session32_Blob");

                    b.HasDiscriminator().HasValue("Session32_Blob");
                });

            // Session32_DD precedes Session4 because "Session32_DD" sorts before "Session4" as
            // text.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session32_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session32_DD");

                    b.HasDiscriminator().HasValue("Session32_DD");
                });

            // Session4 begins the single-digit tail, Session4 through Session9, which comes after
            // all the multi-digit families in text order.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session4", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session4");

                    b.HasDiscriminator().HasValue("Session4");
                });

            // Session4_Blob has the shared blob layout; its discriminator ends in _Blob like every
            // other blob table's.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session4_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session4_Blob");

                    b.HasDiscriminator().HasValue("Session4_Blob");
                });

            // Session4_DD's rec_id is its only key. FieldIndex, DBValue and the other columns may
            // repeat freely.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session4_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session4_DD");

                    b.HasDiscriminator().HasValue("Session4_DD");
                });

            // Session5 has the common 103-property shape, with a generated rec_id and optional
            // text fields.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session5", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session5");

                    b.HasDiscriminator().HasValue("Session5");
                });

            // Session5_Blob links to Session5 rows only by equal key_id values, with no foreign
            // key in this model.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session5_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session5_Blob");

                    b.HasDiscriminator().HasValue("Session5_Blob");
                });

            // Session5_DD has the common lookup layout, with required FieldIndex and optional text
            // columns.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session5_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session5_DD");

                    b.HasDiscriminator().HasValue("Session5_DD");
                });

            // Session6 follows Session5_DD and uses the same column list and order as Session1.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session6", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session6");

                    b.HasDiscriminator().HasValue("Session6");
                });

            // Session6_Blob's field_index is text and can hold anything, including values that
            // match no FieldIndex in Session6_DD.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session6_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session6_Blob");

                    b.HasDiscriminator().HasValue("Session6_Blob");
                });

            // Session6_DD's FieldIndex can likewise name an index that no blob row or Field column
            // uses; nothing here checks it.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session6_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session6_DD");

                    b.HasDiscriminator().HasValue("Session6_DD");
                });

            // Session7 keeps its discriminator text equal to its table name, as every session
            // family does.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session7", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session7");

                    b.HasDiscriminator().HasValue("Session7");
                });

            // Session7_Blob's discriminator and table name are both Session7_Blob.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session7_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session7_Blob");

                    b.HasDiscriminator().HasValue("Session7_Blob");
                });

            // Session7_DD's discriminator and table name are both Session7_DD.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session7_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session7_DD");

                    b.HasDiscriminator().HasValue("Session7_DD");
                });

            // Session8 is the second-to-last numbered family in text order, followed only by
            // Session9 and its companions.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session8", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session8");

                    b.HasDiscriminator().HasValue("Session8");
                });

            // Session8_Blob has the same required key_id and optional field_index and blob
            // columns.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session8_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session8_Blob");

                    b.HasDiscriminator().HasValue("Session8_Blob");
                });

            // Session8_DD has the same required FieldIndex and optional DBValue, DisplayValue and
            // FilterValue.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session8_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session8_DD");

                    b.HasDiscriminator().HasValue("Session8_DD");
                });

            // Session9 is the last numbered family in text order, because '9' sorts after every
            // other leading digit. Its block ends the session entities.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session9", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Field1");

                    b.Property<string>("Field10");

                    b.Property<string>("Field100");

                    b.Property<string>("Field11");

                    b.Property<string>("Field12");

                    b.Property<string>("Field13");

                    b.Property<string>("Field14");

                    b.Property<string>("Field15");

                    b.Property<string>("Field16");

                    b.Property<string>("Field17");

                    b.Property<string>("Field18");

                    b.Property<string>("Field19");

                    b.Property<string>("Field2");

                    b.Property<string>("Field20");

                    b.Property<string>("Field21");

                    b.Property<string>("Field22");

                    b.Property<string>("Field23");

                    b.Property<string>("Field24");

                    b.Property<string>("Field25");

                    b.Property<string>("Field26");

                    b.Property<string>("Field27");

                    b.Property<string>("Field28");

                    b.Property<string>("Field29");

                    b.Property<string>("Field3");

                    b.Property<string>("Field30");

                    b.Property<string>("Field31");

                    b.Property<string>("Field32");

                    b.Property<string>("Field33");

                    b.Property<string>("Field34");

                    b.Property<string>("Field35");

                    b.Property<string>("Field36");

                    b.Property<string>("Field37");

                    b.Property<string>("Field38");

                    b.Property<string>("Field39");

                    b.Property<string>("Field4");

                    b.Property<string>("Field40");

                    b.Property<string>("Field41");

                    b.Property<string>("Field42");

                    b.Property<string>("Field43");

                    b.Property<string>("Field44");

                    b.Property<string>("Field45");

                    b.Property<string>("Field46");

                    b.Property<string>("Field47");

                    b.Property<string>("Field48");

                    b.Property<string>("Field49");

                    b.Property<string>("Field5");

                    b.Property<string>("Field50");

                    b.Property<string>("Field51");

                    b.Property<string>("Field52");

                    b.Property<string>("Field53");

                    b.Property<string>("Field54");

                    b.Property<string>("Field55");

                    b.Property<string>("Field56");

                    b.Property<string>("Field57");

                    b.Property<string>("Field58");

                    b.Property<string>("Field59");

                    b.Property<string>("Field6");

                    b.Property<string>("Field60");

                    b.Property<string>("Field61");

                    b.Property<string>("Field62");

                    b.Property<string>("Field63");

                    b.Property<string>("Field64");

                    b.Property<string>("Field65");

                    b.Property<string>("Field66");

                    b.Property<string>("Field67");

                    b.Property<string>("Field68");

                    b.Property<string>("Field69");

                    b.Property<string>("Field7");

                    b.Property<string>("Field70");

                    b.Property<string>("Field71");

                    b.Property<string>("Field72");

                    b.Property<string>("Field73");

                    b.Property<string>("Field74");

                    b.Property<string>("Field75");

                    b.Property<string>("Field76");

                    b.Property<string>("Field77");

                    b.Property<string>("Field78");

                    b.Property<string>("Field79");

                    b.Property<string>("Field8");

                    b.Property<string>("Field80");

                    b.Property<string>("Field81");

                    b.Property<string>("Field82");

                    b.Property<string>("Field83");

                    b.Property<string>("Field84");

                    b.Property<string>("Field85");

                    b.Property<string>("Field86");

                    b.Property<string>("Field87");

                    b.Property<string>("Field88");

                    b.Property<string>("Field89");

                    b.Property<string>("Field9");

                    b.Property<string>("Field90");

                    b.Property<string>("Field91");

                    b.Property<string>("Field92");

                    b.Property<string>("Field93");

                    b.Property<string>("Field94");

                    b.Property<string>("Field95");

                    b.Property<string>("Field96");

                    b.Property<string>("Field97");

                    b.Property<string>("Field98");

                    b.Property<string>("Field99");

                    b.Property<int?>("SyncFlag");

                    // As in every session table, this key_id may be null, and nothing ties it to
                    // Session9_Blob's required key_id.
                    b.Property<int?>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session9");

                    b.HasDiscriminator().HasValue("Session9");
                });

            // Session9_Blob is the final blob companion in the list.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session9_Blob", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("blob");

                    b.Property<string>("field_index");

                    b.Property<int>("key_id");

                    b.HasKey("rec_id");

                    b.ToTable("Session9_Blob");

                    b.HasDiscriminator().HasValue("Session9_Blob");
                });

            // Session9_DD is the final lookup companion. Only Users follows, since "Users" sorts
            // after every "Session" name.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Session9_DD", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DBValue");

                    b.Property<string>("DisplayValue");

                    b.Property<int>("FieldIndex");

                    b.Property<string>("FilterValue");

                    b.HasKey("rec_id");

                    b.ToTable("Session9_DD");

                    b.HasDiscriminator().HasValue("Session9_DD");
                });

            // Users holds username, password and sessionmask as nullable text under a generated
            // rec_id. It gets no discriminator value, and no unique index is declared on username,
            // so the model allows two rows with the same username.
            modelBuilder.Entity("TracerPlus_DotNetCore.Models.Users", b =>
                {
                    b.Property<int>("rec_id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("password");

                    // sessionmask is stored as plain text with no format or length set here, so
                    // whatever encoding the application gives it is saved unchanged.
                    b.Property<string>("sessionmask");

                    b.Property<string>("username");

                    // rec_id is the only key, so identifying a user by username relies on a filter
                    // over an unindexed, non-unique column.
                    b.HasKey("rec_id");

                    b.ToTable("Users");
                });
#pragma warning restore 612, 618
        }
    }
}
