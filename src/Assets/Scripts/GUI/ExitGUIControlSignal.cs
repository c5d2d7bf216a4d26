/*
 * Zenject signals: one carries no payload, the other carries an error string.
 */
using System;
using Zenject;

public class ExitGUIControlSignal : Signal<ExitGUIControlSignal>
{
}

public class ErrorGUIControlSignal : Signal<ErrorGUIControlSignal, String>
{
}
