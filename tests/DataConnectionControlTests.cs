/*
 * Runs the example program with several connection strings and captures the message box text,
 * checks that ConnectionString round-trips through Builder, and checks the change event's sender
 * and arguments.
 */
using System;
using System.Data.Common;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace LordaRex.DataConnection
{
  public class DataConnectionControlTests
  {
    private class RaisingControl : DataConnectionControl
    {
      public void Raise()
      {
        RaiseDataConnectionChanged();
      }
    }

    // Closes the message box that the call shows and returns its text.
    private static string ShownMessage(Action action)
    {
      string text = null;
      // A Windows Forms timer ticks on the UI message loop, which the modal message box keeps
      // pumping, so the tick fires while action is still blocked.
      Timer timer = new Timer();
      timer.Tick += (sender, e) =>
      {
        // Assumes the box is the most recently opened form; its private msgbox_text field holds
        // the shown text.
        Form box = Application.OpenForms[Application.OpenForms.Count - 1];
        text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        timer.Stop();
        box.Close();
      };
      timer.Start();
      action();
      return text;
    }

    private static string RunExample(string connectionString)
    {
      return ShownMessage(() => Program.Main(new[] { connectionString }));
    }

    [Fact]
    public void TestConnectionStringShowsTheOutcome()
    {
      Assert.StartsWith("This connection cannot be tested because no server name", RunExample("Username=postgres"));
      // These two cases need a reachable local PostgreSQL server that accepts postgres/postgres.
      Assert.Equal("Test connection succeeded.", RunExample("Host=localhost;Username=postgres;Password=postgres"));
      Assert.Contains("password authentication failed", RunExample("Host=localhost;Username=postgres;Password=wrong"));
      // The base control, without the PostgreSQL override, is expected not to report success even
      // for a reachable host.
      Assert.NotEqual("Test connection succeeded.", ShownMessage(() => new DataConnectionControl().TestConnectionString("localhost")));
    }

    [Fact]
    public void ConnectionStringGoesThroughTheBuilder()
    {
      DataConnectionControl control = new DataConnectionControl();
      Assert.Null(control.ConnectionString);
      Exception ex = Assert.Throws<Exception>(() => control.ConnectionString = "server=a");
      Assert.Equal("Can't set connection string. Builder property not set.", ex.Message);

      control.Builder = new DbConnectionStringBuilder();
      // The builder parses the text, so the database key reads back and the string round-trips
      // unchanged.
      control.ConnectionString = "server=a;database=b";
      Assert.Equal("b", control.Builder["database"]);
      Assert.Equal("server=a;database=b", control.ConnectionString);
    }

    [Fact]
    public void RaiseDataConnectionChangedTellsSubscribers()
    {
      RaisingControl control = new RaisingControl();
      object sender = null;
      EventArgs args = EventArgs.Empty;
      control.DataConnectionChanged += (s, e) => { sender = s; args = e; };
      control.Raise();
      Assert.Same(control, sender);
      // args starts non-null, so this proves the event was raised with null arguments rather than
      // EventArgs.Empty.
      Assert.Null(args);
    }
  }
}
