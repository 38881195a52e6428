// Stand-in for Mono.Android's Javax.Security.Auth.X500.X500Principal: a certificate subject name.
namespace Javax.Security.Auth.X500
{
    public partial class X500Principal
    {
        public string Name { get; }

        public X500Principal(string name)
        {
            Name = name;
        }
    }
}
