/*
 * Values 0 to 2 in order; mxEndDeconvolution is set apart at 99.
 */
using System.Runtime.InteropServices;

namespace MaxIm;

[Guid("54DEED82-312F-4DA2-8AEA-3C0937D25BBF")]
public enum DeconvOperation
{
	mxIterate,
	mxMaximumEntropy,
	mxLucyRichardson,
	mxEndDeconvolution = 99
}
