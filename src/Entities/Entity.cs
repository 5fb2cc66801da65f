/*
 * Base for saved entities: a name, a new-entity flag and save.
 */
using System;

namespace ReportDeployer.Entities
{
  public abstract class Entity
  {
    public String Name { get; set; }
    public abstract void save();
    public bool IsNew { get; set; }
  }
}
