/*
 * Records the product and client platform a user is running, as five free-form strings: product
 * type and version, plus client platform, its version and its idiom. Nothing is parsed or
 * validated, so versions are kept as text. Comparing them as strings does not follow numeric
 * order; for example, "10.0" sorts before "9.0".
 */
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class UserEnvironmentInfoModel
    {
        private string _productType;
        private string _productVersion;
        private string _clientPlatform;
        private string _clientPlatformVersion;
        /// <summary>
        /// Null until set, like every other field here, since the constructor assigns nothing.
        /// </summary>
        private string _clientPlatformIdiom;

        public string ProductType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._productType; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._productType = value; } }

        public string ProductVersion { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._productVersion; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._productVersion = value; } }

        public string ClientPlatform { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._clientPlatform; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._clientPlatform = value; } }

        public string ClientPlatformVersion { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._clientPlatformVersion; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._clientPlatformVersion = value; } }

        public string ClientPlatformIdiom { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._clientPlatformIdiom; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._clientPlatformIdiom = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserEnvironmentInfoModel()
        {
        }
    }
}
