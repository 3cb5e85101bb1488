/*
 * Bundles a user with the database command for its save, and an optional callback that
 * TriggerPostSave runs.
 */
using System;
using System.Data.Common;

namespace Rentara.Domain {
  public class NBSaveNBUserEventArgs {
    public NBUser User { get; private set; }
    public DbCommand Cmd { get; private set; }
    public System.Action PostSave { get; set; }

    public NBSaveNBUserEventArgs(NBUser user, DbCommand cmd) {
      this.User = user;
      this.Cmd = cmd;
      this.PostSave = null;
    }

    public void TriggerPostSave() {
      // Does nothing when no callback is set, and any exception the callback throws is caught and
      // dropped.
      try {
        if (this.PostSave != null)
          this.PostSave();
      } catch {
      }
    }
  }
}
