/*
 * Wires a PostgreSQL connection control to an Npgsql builder, loads the connection string from the
 * first argument (empty if none), then tests it against the host parsed from it.
 */
using System.Data;
using Npgsql;

namespace LordaRex.DataConnection
{
  public class PostgreSqlConnectionControl : DataConnectionControl
  {
    public override IDbConnection GetConnection()
    {
      return new NpgsqlConnection(ConnectionString);
    }
  }

  public static class Program
  {
    public static void Main(string[] args)
    {
      NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
      PostgreSqlConnectionControl control = new PostgreSqlConnectionControl();
      // Builder is assigned first because setting ConnectionString without one throws.
      control.Builder = builder;
      control.ConnectionString = args.Length > 0 ? args[0] : "";
      control.TestConnectionString(builder.Host);
    }
  }
}
