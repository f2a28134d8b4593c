/*
 * Implementers of this interface return, as a Type, the base class they are registered under.
 */
using System;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
