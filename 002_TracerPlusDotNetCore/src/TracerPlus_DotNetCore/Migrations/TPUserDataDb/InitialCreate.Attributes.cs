using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Migrations.TPUserDataDb
{
    [DbContext(typeof(TPUserDataDbContext))]
    [Migration("20190826150603_InitialCreate")]
    public partial class InitialCreate : Migration
    {
    }
}
