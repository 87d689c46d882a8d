/*
 * Ranks a user by paying level, from non-paying at 0 to large payers at 3.
 */
namespace Together
{
  public enum TGPayingUser {
  /** 不付费用户 **/
      TGNonPayingUser = 0,
  /** 小R用户 **/
      TGSmallPaymentUser = 1,
  /** 中R用户 **/
      TGMediumPaymentUser = 2,
  /** 大R用户 **/
      TGLargePaymentUser = 3
  }
}
