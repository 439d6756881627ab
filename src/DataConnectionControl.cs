/*
 * A Windows Forms base control that holds a connection-string builder and can test a connection
 * built by a subclass. TestConnectionString needs a non-empty server name, opens the connection
 * from the overridable GetConnection, and reports success or the exception message in a message
 * box. ConnectionString reads and writes through the shared builder, so Builder must be assigned
 * first.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Timers;
using System.Windows.Forms;

namespace LordaRex.DataConnection
{
  public class DataConnectionControl : UserControl
  {
    public DataConnectionControl()
    {
    }

    public void TestConnectionString(string serverName)
    {
      if (String.IsNullOrEmpty(serverName))
      {
        MessageBox.Show("This connection cannot be tested because no server name has been specified."
          , "Connection String Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      try
      {
        // GetConnection is virtual so a subclass supplies the provider-specific connection; the
        // using block disposes it right after Open.
        using (IDbConnection connection = GetConnection())
        {
          connection.Open();
        }

        MessageBox.Show("Test connection succeeded.", "Connection String Builder", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (Exception ex)
      {
        // Any failure is shown only by its message and is not rethrown.
        MessageBox.Show(ex.Message, "Connection String Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public virtual IDbConnection GetConnection()
    {
      return null;
    }

    private DbConnectionStringBuilder _builder;

    public DbConnectionStringBuilder Builder
    {
      get { return _builder; }
      set { _builder = value; }
    }

    public virtual string ConnectionString
    {
      get
      {
        // Yields null while no builder is assigned.
        return _builder != null ? _builder.ToString() : null;
      }
      set
      {
        if (_builder == null)
        {
          // Setting before Builder is assigned fails here rather than losing the value.
          throw new Exception("Can't set connection string. Builder property not set.");
        }

        _builder.ConnectionString = value;
      }
    }

    public event DataConnectionChangedEventHandler DataConnectionChanged;

    protected virtual void RaiseDataConnectionChanged()
    {
      // Raises only when handlers are subscribed, passing null event arguments.
      if (DataConnectionChanged != null)
        DataConnectionChanged(this, null);
    }

    public delegate void DataConnectionChangedEventHandler(
      object sender, EventArgs e);

    private bool _databaseListCreated;
    private bool _databaseListCreating;

    protected bool DatabaseListCreated
    {
      get { return _databaseListCreated; }
      set { _databaseListCreated = value; }
    }

    protected bool DatabaseListCreating
    {
      get { return _databaseListCreating; }
      set { _databaseListCreating = value; }
    }
  }
}
