/*
 * Turns an integer status into display text: 0 and 1 each have their own label, and any other
 * value, negatives included, gets the third.
 */
namespace Manager.Model
{
    public static class StringStatusExtention
    {
        public static string ToStringStatus(this int i)
        {
            switch (i)
            {
                case 0:
                    return "Новая заявка";
                case 1:
                    return "В работе";
                default:
                    return "В архиве";
            }
        }
    }
}
