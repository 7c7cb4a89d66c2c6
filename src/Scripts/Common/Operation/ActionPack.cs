/*
 * Tutorial stage flags that can be combined.
 */
using System;
using Gravity.IxvoVia;

/// <summary>
/// Each member is a distinct bit, so stages combine; for example, Pet | Evolve is 0x0C.
/// </summary>
[Flags]
public enum ConditionTutorialStage
{
    None = 0x00,
    PlayCartoon = 0x01,
    OpenFreeTimeBox = 0x02,
    Pet = 0x04,
    Evolve = 0x08,
    Runes = 0x10,
    EndlessTimeBox = 0x20,
    EndlessMode = 0x40,
    GetEndlessBox = 0x80,
    UnlockPet = 0x100,
    UnlockPetAnimation = 0x200,
    UnlockEndlessMode = 0x400,
    GoToEndless = 0x800,
    VIPPanel = 0x1000,
    FirstPlayEndless = 0x2000,
}
