#!/bin/sh
# Stand-in for the default web browser: prints the address it was asked to open.
echo "browser: open $1"
