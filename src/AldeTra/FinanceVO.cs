/*
 * Credit balance plus weekly and season entry lists, with entry ids and values kept as strings.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class FinanceVO
  {
    public int credits;
    public FinanceValueVO[] week;
    public FinanceValueVO[] season;
  }

  [Serializable()]
  public class FinanceValueVO
  {
    public string id_activity_type;
    public string description;
    public string value;
  }
}
