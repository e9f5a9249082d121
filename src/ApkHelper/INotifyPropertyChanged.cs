/*
 * Declares a serializable callback delegate that receives the sender and one value, both typed as
 * object.
 */
namespace ApkHelper
{
    using System;

    [Serializable]
    public delegate void ChangedHandler(object sender, object v);
}
