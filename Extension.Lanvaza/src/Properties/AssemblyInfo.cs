/*
 * The tests reach the plug-in's internal command building and decoding.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
