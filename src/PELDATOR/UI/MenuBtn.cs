/*
 * Declares parameterless callbacks for starting and resuming the game, plus three building
 * callbacks that each receive a StructureView.
 */
using PELDATOR.Structures;
using UnityEngine;
using UnityEngine.UI;

namespace PELDATOR.UI
{
    public delegate void OnResumeGame();

    public delegate void OnGameStarted();

    public delegate void OnBuildingReadyToPlace(StructureView structureView);

    public delegate void OnBuildingUnderConstruction(StructureView structureView);

    public delegate void OnBuildingConstructed(StructureView structureView);
}
