/*
 * Empty marker attribute, applied here to the Print methods that use a dialog or socket.
 */
using System;

class CoverageExcludeAttribute : Attribute {

}
