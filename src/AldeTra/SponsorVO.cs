/*
 * Sponsor contract: id, contract time, fee, duration, an integer active flag, image and brand.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class SponsorVO
  {
    public int id;
    public int contract_time;
    public int fee;
    public int duration;
    public int active;
    public string image;
    public string brand;  
  }


}
