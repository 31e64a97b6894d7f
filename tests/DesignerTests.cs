using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Shared base for the designer tests (also used by DesignerTests2.cs): Ready() = S, Preset() = P of designer-lines.md.
public abstract class Designer : Play
{
	// Intro done, size dialog OK'd with the default 5 x 5 x 5.
	protected void Ready()
	{
		Boot("designer");
		Run("frames 70", "press btnok");
	}

	// Ready() and preset 2 set down on the floor at x = 3.
	protected void Preset()
	{
		Ready();
		Run("press btnelem", "press btnitem2", "click 451 348.5");
	}
}

public class DesignerTests : Designer
{
}
