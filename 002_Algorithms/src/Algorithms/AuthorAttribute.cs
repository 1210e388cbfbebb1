/*
 * Declares an attribute that takes an author name and does not store it.
 */
using UnityEngine;
using System;

namespace Algorithms
{
    class AuthorAttribute : Attribute { public AuthorAttribute(string authorName) { } }
}
