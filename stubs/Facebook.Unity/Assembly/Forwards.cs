// Stand-in for the Facebook SDK's DLL (Facebook.Unity): the types that src/DalneRio/SWFacebookWrapper looks up as
// "Facebook.Unity.FB,Facebook.Unity" and "Facebook.Unity.InitDelegate,Facebook.Unity", forwarded to stubs/Facebook.Unity/FB.cs.
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(Facebook.Unity.FB))]
[assembly: TypeForwardedTo(typeof(Facebook.Unity.InitDelegate))]
