#!/usr/bin/env python3
# Stand-in for the pharynx simulation, which can't be had here. It computes the five tables that
# Form1_Load reads and writes them into C:/VisualStudio_pharynxAnimation/ below the folder that it is
# given (Mono with MONO_IOMAP=all reads C:\VisualStudio_pharynxAnimation\ from there).
#
# Usage: python3 stubs/simulation.py FOLDER [STEPS]   (STEPS defaults to 300)

import math
import os
import sys

N = 3660  # Rings along the organ, as Form1's N.

N_ORIGIN = 1881  # The ring that lies at x = 0.

N_TB_PEAK = 3401  # The widest ring of the terminal bulb.

V_REST = -75.0  # Resting membrane potential in mV; the peak is V_REST + 105, inside Form1's Vmin..Vmax.

PARTICLES = 5


def pulse(step, ring):
    # A wave that travels from the mouth to the terminal bulb in 100 steps, then starts again.
    centre = (step * 40) % 4000 - 170

    return math.exp(-((ring - centre) / 150.0) ** 2)


def positions():
    # Rings from x = -75 at the mouth to x = 230 at the end, at 5 * (x - 100) + 900 pixels across.
    return [-75.0 * (N_ORIGIN - i) / N_ORIGIN if i <= N_ORIGIN else 230.0 * (i - N_ORIGIN) / (N - 1 - N_ORIGIN)
            for i in range(N)]


def radii():
    # A corpus, a narrow isthmus and the terminal bulb; at most about 20, so the rings stay above the traces.
    return [5 + 7 * math.exp(-((i - 900) / 500.0) ** 2) + 14 * math.exp(-((i - N_TB_PEAK) / 200.0) ** 2)
            for i in range(N)]


def line(values):
    return ",".join("%.6g" % v for v in values) + "\n"


def main():
    folder = os.path.join(sys.argv[1], "C:", "VisualStudio_pharynxAnimation")

    steps = int(sys.argv[2]) if len(sys.argv) > 2 else 300

    os.makedirs(folder, exist_ok=True)

    x = positions()

    r = radii()

    # Each ring's value at a step, from the wave; calcium and CF follow it 5 and 10 steps later.
    tables = {
        "Vm": lambda t, i: V_REST + 105 * pulse(t, i),
        "CaCell": lambda t, i: 0.00001 + 0.0001 * pulse(t - 5, i),
        "CF": lambda t, i: 0.2 + 1.5 * pulse(t - 10, i),
        "z": lambda t, i: r[i] * (0.1 + 0.5 * pulse(t, i)),  # The lumen opens with the wave.
    }

    # Every table starts with the same header, x and r lines.
    head = line(range(N)) + line(x) + line(r)

    for name, value in tables.items():
        with open(os.path.join(folder, name + "_sphericalCo_500ms.csv"), "w") as f:
            f.write(head)

            for t in range(steps):
                f.write(line(value(t, i) for i in range(N)))

    # Particles drift towards the terminal bulb at their own speeds and start again at the mouth.
    with open(os.path.join(folder, "Particles_sphericalCo_500ms.csv"), "w") as f:
        f.write("anode,child,petit,unc-13,uev-1\n")

        for t in range(steps):
            f.write(line((10 * k + (0.4 + 0.2 * k) * t) % 300 - 70 for k in range(PARTICLES)))


main()
