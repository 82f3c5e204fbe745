// Stand-ins for namespaces of the OpenNETCF Smart Device Framework that forms import without using
// any of their types (OpenNETCF.ComponentModel, OpenNETCF.WindowsCE,
// OpenNETCF.Net.NetworkInformation). Each holds one empty type so that the namespace exists.
using System;

namespace OpenNETCF.ComponentModel
{
	internal class NamespacePlaceholder
	{
	}
}

namespace OpenNETCF.WindowsCE
{
	internal class NamespacePlaceholder
	{
	}
}

namespace OpenNETCF.Net.NetworkInformation
{
	internal class NamespacePlaceholder
	{
	}
}
