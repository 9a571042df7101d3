// Stand-in for the Cinemachine package: the scripts import the namespace and use none of its members.
namespace Cinemachine { }
