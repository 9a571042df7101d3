A stone bench, worn smooth by years of sitting.
-> END
