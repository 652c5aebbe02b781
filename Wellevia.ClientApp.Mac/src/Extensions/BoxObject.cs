/*
 * Holds a managed value of any type T inside an NSObject. The value can be set through CSObject
 * but not read.
 */
using Foundation;

namespace Wellevia.ClientApp.Mac.Extensions
{
    public class BoxObject<T> : NSObject
    {
        #region instance variables (ivars)

        T csObject;

        #endregion //instance variables (ivars)

        #region properties

        public T CSObject
        {
            set => csObject = value;
        }

        #endregion //properties
    }
}
