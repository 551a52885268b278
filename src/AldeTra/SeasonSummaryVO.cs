/*
 * One season's summary for a user. ranking, penalty_points and quotas are integers, while the ids,
 * points, and match and goal counts are strings that must be parsed before arithmetic.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class SeasonSummaryVO
  {
    public String id_user;
    public String id_season;
    public String id_division;
    public String id_country;

    public int ranking;
    public String points;
    public String club_name;

    public String played;
    public String matches_win;
    public String matches_lost;
    public String goals_scored;
    public String goals_conceded;

    public int penalty_points;
    public int quotas;
  }
}
